/*
 * Switches the game's menu screens by turning panel GameObjects on and off, usually hiding the
 * screen being left and showing its target. The static instance set in Awake lets other scripts
 * reach these handlers. Opening the club, pack shop, store or squad building requests an Admob
 * interstitial, and the matching close methods start the coroutine that shows one. Some
 * transitions also call other managers: formation setup, pack generation, loading player data and
 * store text, or clearing a squad flag.
 */
using UnityEngine;

public class MainMenyManager : MonoBehaviour {

    //This is responsible for turning between the different UI panels
    public static MainMenyManager instance;

    public GameObject mainMenu;
    public GameObject enterDraft;
    public GameObject FutsummaryPage;
    public GameObject simulateTournament;
    public GameObject myClub;
    public GameObject myCards;
    public GameObject myDrafts;
    public GameObject showSavedDraft;
    public GameObject packsPage;
    public GameObject packShoppage;
    public GameObject store;
    public GameObject squad_building;
    public GameObject squadDraft;
    public GameObject myCardsSquadDraft;
    public GameObject openSimualteButton;
    public GameObject squadDraftFilter;
    public GameObject back_button_mycards;
    public GameObject back_button_mycards_squad_draft;

    void Awake()
    {
        instance = this;
    }

    public void EnterDraft()
    {
        enterDraft.SetActive(true);
        mainMenu.SetActive(false);
        // The formation modal is set up only while no formation clone exists, so entering the
        // draft again keeps the current one.
        if (Manager.instance.formationClone == null)
        {
            Manager.instance.SetFormationModal();
        }
    }

    public void BackToMenuFromDraft()
    {
        enterDraft.SetActive(false);
        mainMenu.SetActive(true);
    }

   

    public void MyClub()
    {
        Admob.instance.RequestInterstitialAds();

        mainMenu.SetActive(false);
        myClub.SetActive(true);
    }

    public void BackFromMyClub()
    {
        mainMenu.SetActive(true);
        myClub.SetActive(false);
        // Random.Range with integers excludes the upper bound, so this passes 1 or 2.
        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(1, 3)));
    }

    public void MyDrafts()
    {
        myDrafts.SetActive(true);
        myClub.SetActive(false);
    }

    public void BackToMyClub()
    {
        myDrafts.SetActive(false);
        myClub.SetActive(true);
    }

    public void BackToMyClubFromMyCards()
    {
        myCards.SetActive(false);
        myClub.SetActive(true);
    }

    public void MyCards()
    {
        myCards.SetActive(true);
        myClub.SetActive(false);

        // Two back buttons share the cards screen; this pair picks the one that returns to My
        // Club, and OpenSquadDraft reverses it.
        back_button_mycards.SetActive(true);
        back_button_mycards_squad_draft.SetActive(false);
    }

    public void OpenSavedDraft()
    {
        myDrafts.SetActive(false);
        showSavedDraft.SetActive(true);
        
    }

    public void CloseSavedDraft()
    {
        myDrafts.SetActive(true);
        showSavedDraft.SetActive(false);
    }

    public void ExitSimulator()
    {
        enterDraft.SetActive(true);
        simulateTournament.SetActive(false);
        openSimualteButton.SetActive(false);
        // Range(2, 3) can only yield 2.
        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(2, 3)));
    }

    public void OpenPacksPage()
    {
        simulateTournament.SetActive(false);
        packsPage.SetActive(true);
        // Packs are generated each time this page opens from the tournament screen;
        // OpenPacksPageFromShop shows the page without generating.
        PackManager.instance.GeneratePacksTournament();
    }


    public void OpenPacksPageFromShop()
    {
        packShoppage.SetActive(false);
        packsPage.SetActive(true);
      
    }

    public void OpenShopFromPackPage()
    {
        packShoppage.SetActive(true);
        packsPage.SetActive(false);
    }

    public void OpenPacksShop()
    {
        packShoppage.SetActive(true);
        mainMenu.SetActive(false);

        Admob.instance.RequestInterstitialAds();
    }

    public void ClosePacksShop()
    {
        packShoppage.SetActive(false);
        mainMenu.SetActive(true);

        // Yields 3 or 4.
        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(3, 5)));
    }

    public void BackToDraftFromRecievePacks()
    {
        packsPage.SetActive(false);
        enterDraft.SetActive(true);
        UIManager.instance.simulate.SetActive(false);
    }




    public void OpenStore()
    {
        Admob.instance.RequestInterstitialAds();
        store.SetActive(true);
        mainMenu.SetActive(false);
        myClub.SetActive(false);

        // Player data is reloaded first so the counts read below are current.
        PlayerManager.instance.Load();

        // With zero played drafts a fixed message is shown; otherwise the remainder is 5 minus the
        // count, e.g. 3 played gives "Play 2 more tournaments", and 4 played gives the singular "1
        // more tournament".
        if (PlayerManager.instance.p.PlayedDrafts == 0)
        {
            StoreManager.instance.playedDrafts.text = "Play 5 tournaments to earn 25K coins!";
        }
        else
        {
            int tournamentsLeft = 5 - PlayerManager.instance.p.PlayedDrafts;

            if (tournamentsLeft == 1)
            {
                StoreManager.instance.playedDrafts.text = "Play " + (tournamentsLeft) + " more tournament to earn 25K coins!";
            }
            else
            {
                StoreManager.instance.playedDrafts.text = "Play " + (tournamentsLeft) + " more tournaments to earn 25K coins!";
            }
            
        }

        // This reads playedDrafts on the manager, not on p as above. At 5 or more it overwrites
        // the progress text, and EventDelegate.Set replaces the label's click handlers with
        // CollectTournamentGift.
        if (PlayerManager.instance.playedDrafts >= 5)
        {
            StoreManager.instance.playedDrafts.text = "Click here to collect 25K coins! ";
            EventDelegate eventDel = new EventDelegate(StoreManager.instance, "CollectTournamentGift");
            EventDelegate.Set(StoreManager.instance.playedDrafts.GetComponent<UIEventTrigger>().onClick, eventDel);
            
        } 
    }


   
    public void CloseStore()
    {
        
        store.SetActive(false);
        mainMenu.SetActive(true);

        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(1, 3)));
    }

    public void OpenSquadBuilding()
    {
        Admob.instance.RequestInterstitialAds();
        squad_building.SetActive(true);
        mainMenu.SetActive(false);
    }

    public void CloseSquadBuilding()
    {
        squad_building.SetActive(false);
        mainMenu.SetActive(true);

        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(1, 3)));
    }

    public void OpenSquadDraft()
    {
        squadDraft.SetActive(true);
        squad_building.SetActive(false);

        back_button_mycards.SetActive(false);
       // Shows the back button that returns from the cards view to the squad draft.
       back_button_mycards_squad_draft.SetActive(true);

    }

    public void CloseSquadDraft()
    {
        squadDraft.SetActive(false);
        squad_building.SetActive(true);
        // Leaving the squad draft clears this SquadManager flag.
        SquadManager.instance.inActiveSquadBuilding = false;

    }

    public void MyCardsFromSquadDraft()
    {
        myCardsSquadDraft.SetActive(true);
        squadDraft.SetActive(false);
    }

    public void SquadDraftFromMyCards()
    {
        myCardsSquadDraft.SetActive(false);
        squadDraft.SetActive(true);
    }

    public void ContinueToRewardFromSquadBuilding()
    {
        // Only hides squad building and activates no panel, so whatever is shown next is left to
        // other code.
        squad_building.SetActive(false);
    }

    public void BackFromFilterSquadDraft()
    {
        squadDraftFilter.SetActive(false);
        myCardsSquadDraft.SetActive(true);
    }

    public void OpenFilterSquadDraft()
    {
        squadDraftFilter.SetActive(true);
        myCardsSquadDraft.SetActive(false);
    }

}
