/*
 * Holds references to the game's UI elements and updates them: the gold labels, the rating and
 * chemistry display, the page counter and the settings panels. It also steps the simulator through
 * its rounds and shows the Android dialogs for leaving and for rewards. Other managers call it
 * through the static instance set in Awake.
 */
using System.Collections.Generic;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public UILabel gold_label;
    public UILabel gold_label_pack_shop;
    public UILabel gold_label_store;
    public UILabel gold_label_squad_building;

    public UILabel page_count;

    public GameObject futSummaryPanel;
    public GameObject simulatePanel;

    public UILabel ratingLabel;
    public UILabel chemistryLabel;


    public UISprite chemistryFill;
    public UISprite starFill;

    public UIInput playername_textInput;
    public UILabel FinalRoundStats;
    public UILabel startMatchLabel;

    public GameObject finishButton;
    public GameObject backButton;

    public GameObject matchWindow;
    public GameObject settingWindow;
    public GameObject settingWindow_savedDraft;
    public GameObject settingWindow_squadbuilding;

    public GameObject back_button_squad_cards;

    public GameObject simulate;

    /// <summary>
    /// Round counter used by ActivateRounds. It starts at 0 and is never reset in this class.
    /// </summary>
    int index;

     
    void Awake() { instance = this; }

    //Open FutSimulator
    public void OpenSimulate()
    {
        simulatePanel.SetActive(true);
        FutSummaryManager.instance.CloseSummary();
        MainMenyManager.instance.enterDraft.SetActive(false);
    }

    //Open Match Window
    public void OpenMatchWindowd()
    {
        matchWindow.SetActive(true);
        simulatePanel.SetActive(false);
        startMatchLabel.gameObject.SetActive(true);
    }

    public void CloseMatchWindowd()
    {
        matchWindow.SetActive(false);
        simulatePanel.SetActive(true);
        startMatchLabel.gameObject.SetActive(false);
        TournamentManager2.instance.FinishLabel.gameObject.SetActive(false);
        TournamentManager2.instance.ActivateRound();
    }

    /// <summary>
    /// Each call moves on one round and reveals the next groups of children under
    /// Program.instance.parents. Calls 1 to 3 reveal groups 1, 2, 5 and 6, then 3 and 7, then 8.
    /// Call 4 shows the final score.
    /// </summary>
    public void ActivateRounds()
    {
        index += 1;

        switch (index)
        {
            case 1:
               
                foreach (Transform child in Program.instance.parents[1])
                {
                    child.gameObject.SetActive(true);
                }

                foreach (Transform child in Program.instance.parents[2])
                {
                    child.gameObject.SetActive(true);
                }

                foreach (Transform child in Program.instance.parents[5])
                {
                    child.gameObject.SetActive(true);
                }

                foreach (Transform child in Program.instance.parents[6])
                {
                    child.gameObject.SetActive(true);
                }


                break;
            case 2:
                foreach (Transform child in Program.instance.parents[3])
                {
                    child.gameObject.SetActive(true);
                }

                foreach (Transform child in Program.instance.parents[7])
                {
                    child.gameObject.SetActive(true);
                }
                break;
            case 3:
                foreach (Transform child in Program.instance.parents[8])
                {
                    child.gameObject.SetActive(true);
                }
                break;

            case 4:
                FinalRoundStats.text = MatchSimulator.instance.ScoreA + " - " + MatchSimulator.instance.ScoreB;
                break;
            case 5:
                OpenRecivePacks(MatchSimulator.instance.rewardCount);
                // Stepping back means every later call returns to case 5 and opens the reward
                // dialog again.
                index--;
                break;
        }
    }

    //Settings For Draft
    public void OpenSettings()
    {
        // The settings windows slide over 0.2 s with no delay, to the local origin when opening
        // and to y = -900 when closing.
        Tweener(settingWindow, 0.2f, 0, Vector3.zero);
    }

    public void CloseSettings()
    {
        Tweener(settingWindow, 0.2f, 0, new Vector3(0, -900, 0));
    }

    //Settings For My Draft
    public void OpenSettingsSavedDraft()
    {
        Tweener(settingWindow_savedDraft, 0.2f, 0, Vector3.zero);
    }

    public void CloseSettingsSavedDraft()
    {
        Tweener(settingWindow_savedDraft, 0.2f, 0, new Vector3(0, -900, 0));
    }

    //Settings For SquadBuilding
    public void OpenSettingsSquadBuilding()
    {
        Tweener(settingWindow_squadbuilding, 0.2f, 0, Vector3.zero);
    }

    public void CloseSettingsSquadBuilding()
    {
        Tweener(settingWindow_squadbuilding, 0.2f, 0, new Vector3(0, -900, 0));
    }

    //Settings Exit Style
    public void OpenSimulatorSetting()
    {
        // The callbacks are passed in the same order as the "Cancel" and "OK" labels. Only the
        // second callback leaves the simulator.
        AndroidNativePopups.OpenAlertDialog(
        "WARNING",
        "Your current progress will be lost. Are you sure you want to continue?",
        "Cancel",
        "OK", () =>
        {
            Debug.Log("Cancel");

        }, () =>
        {
            MainMenyManager.instance.ExitSimulator();
        });
    }

    /// <summary>
    /// Reward coins double with each victory: 2 gives 4000, 3 gives 8000, 4 gives 16000 and 5 gives
    /// 32000. Any other count, including 0, 1 or more than 5, gives 2000.
    /// </summary>
    public void OpenRecivePacks(int victories)
    {
        int rewardCoins = 2000;

        if(victories == 2)
        {
            rewardCoins = 4000;
        }
        else if(victories == 3)
        {
            rewardCoins = 8000;
        }
        else if(victories == 4)
        {
            rewardCoins = 16000;
        }
        else if(victories == 5)
        {
            rewardCoins = 32000;
        }

        AndroidNativePopups.OpenAlertDialog(
            "CONGRATULATIONS",
            "You have been awarded new packs and " + rewardCoins + " coins. Tap OK to receive.",
            "NO THANKS",
            "OK", () =>
            {
            // First callback, listed with "NO THANKS": it requests an interstitial ad and leaves
            // the simulator without adding any coins.
            Admob.instance.RequestInterstitialAds();
                MainMenyManager.instance.ExitSimulator();


            }, () =>
            {
            // Second callback: PackManager gets one less than the victory count, then the coins
            // are added, shown and saved.
            PackManager.instance.victories = victories - 1;
            MainMenyManager.instance.OpenPacksPage();

                PlayerManager.instance.gold += rewardCoins;
                instance.UpdatePlayerHUD();
                PlayerManager.instance.Save();
            });

    }

    public void UpdatePlayerHUD()
    {
        // "D0" prints the integer as plain digits with no grouping, so 12500 shows as "12500".
        gold_label.text = PlayerManager.instance.gold.ToString("D0");
        gold_label_pack_shop.text = PlayerManager.instance.gold.ToString("D0");
        gold_label_store.text = PlayerManager.instance.gold.ToString("D0");
        gold_label_squad_building.text = PlayerManager.instance.gold.ToString("D0");
    }

    public void UpdateHUD()
    {
        ratingLabel.text = "" + ChemistryRatingManager.instance.overAllRating;
        chemistryLabel.text = "" + ChemistryRatingManager.instance.overAllchemistry;
    }

    public void Tweener(GameObject go, float time, float delay, Vector3 to)
    {
        TweenPosition tween = TweenPosition.Begin(go, time, to);
        tween.delay = delay;
    }

    public void UpdatePageCount(List<RoundData> data)
    {
        // Pages hold 12 entries each. Example: 25 entries gives (25 + 11) / 12 = 3 pages, and 0
        // entries gives 0.
        page_count.text = FilterManager.instance.page_count + " / " + ((data.Count + 12 - 1) / 12); // ceil(x/y) math
    }

    public void UpdateHUDFill(float chemistry)
    {
        // Turns a 0 to 100 value into the 0 to 1 fill range, so 75 fills 0.75. The star fill below
        // works the same way.
        chemistry = chemistry / 100;
        chemistryFill.fillAmount = chemistry;
    }

    public void UpdateHUDFillStar(float rating)
    {
        rating = rating / 100;
        starFill.fillAmount = rating;
    }
}
