/*
 * Fills and animates a squad summary screen. GetSummary shows the page and passes the overall
 * chemistry, overall rating and player list from other singletons into SetSummary. SetSummary
 * fades four panels in one after another and starts timed coroutines that fill the rating rings,
 * count up scores, add the three highest-rated player cards and, after 3.5 s, show the most common
 * nation and the most and least common leagues. Lane averages come from the startPlayers field,
 * not from the passed list. CloseSummary clears per-run state by destroying the created cards and
 * zeroing the counted fills before the page is built again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FutSummaryManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one other scripts reach.
    /// </summary>
    public static FutSummaryManager instance;

    /// <summary>
    /// Starting value for the squad rating counter; it is passed by value, so the animation never
    /// changes this field.
    /// </summary>
    [HideInInspector]
    public float totalRating;

    public UISprite teamRatingFill;
    public UISprite teamChemistryFill;
    public UISprite squadRatingFill;
    public UISprite forwardFill;
    public UISprite midfieldersFill;
    public UISprite denfendersFill;
    public UISprite nationSprite;
    public UISprite leagueSprite;
    public UISprite secondLeagueSprite;

    public UILabel nationName;
    public UILabel leagueName;
    public UILabel secondLeagueName;
    public UILabel nationPlayer;
    public UILabel leaguePlayer;
    public UILabel secondLeaguePlayer;

    public UILabel squadRatingLabel;
    public UILabel team_chemistryLabel;
    public UILabel team_ratingLabel;
    public UILabel forwardsLabel;
    public UILabel midfieldersLabel;
    public UILabel defendersLabel;

    public UIWidget Squad_Rating;
    public UIWidget Top_Players;
    public UIWidget Circles;
    public UIWidget Top;

    public UIGrid Top_Player_Grid;

    /// <summary>
    /// The only source for the forward, midfield and defence averages in SetLane.
    /// </summary>
    public List<RoundData> startPlayers = new List<RoundData>();
    public List<RoundData> topPlayer = new List<RoundData>();
    /// <summary>
    /// Cards made by SetTopPlayers, kept so CloseSummary can destroy them.
    /// </summary>
    [HideInInspector]
    public List<GameObject> topPlayerList = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void SetSummary(float teamChemistry, float teamRating, List<RoundData> data)
    {
        // Hidden first so each Fade below brings its panel up from 0 to 1.
        Squad_Rating.alpha = 0;
        Top_Players.alpha = 0;
        Circles.alpha = 0;
        Top.alpha = 0;

        // Panels appear at 0, 1, 2.2 and 3.2 s, each just before its content starts: cards at 1.3
        // s, lane counters at 2.5 s, nation and leagues at 3.5 s.
        StartCoroutine(Fade(Squad_Rating.gameObject, 0, 0.3f));
        StartCoroutine(Fade(Top_Players.gameObject, 1, 0.3f));
        StartCoroutine(Fade(Circles.gameObject, 2.2f, 0.3f));
        StartCoroutine(Fade(Top.gameObject, 3.2f, 0.3f));

        // Sum of two values on a 0 to 100 scale, so it can reach 200; the squad counter divides by
        // 2 to fill its ring, e.g. 80 + 90 = 170 fills 0.85.
        float squadRating = teamChemistry + teamRating;
        teamChemistryFill.fillAmount = teamChemistry / 100;
        teamRatingFill.fillAmount = teamRating / 100;

        UpdateFutSummary();

        StartCoroutine(SetTopPlayers(data));

        SetLane(startPlayers);
        StartCoroutine(SetNation(data));
        // SetLeague also turns the back button and the simulate collider back on after 3.5 s, so
        // they stay unusable until the summary has mostly played.
        StartCoroutine(SetLeague(data));
        StartCoroutine(SetSecondLeague(data));

        // Starts 0.4 s in and counts from the totalRating field up to squadRating.
        StartCoroutine(SetScoreAnimation(squadRating, squadRatingLabel, squadRatingFill, .4f, 2f, totalRating));
    }

    public void GetSummary()
    {
        Admob.instance.RequestInterstitialAds();
        // Random.Range with int arguments excludes the upper bound, so ShowInterstitial receives 3
        // or 4.
        StartCoroutine(Admob.instance.ShowInterstitial(Random.Range(3, 5)));
        MainMenyManager.instance.FutsummaryPage.SetActive(true);
        MainMenyManager.instance.enterDraft.SetActive(false);
        SetSummary(ChemistryRatingManager.instance.overAllchemistry, ChemistryRatingManager.instance.overAllRating, PlayerComparasion.instance.dataList);
    }

    IEnumerator SetTopPlayers(List<RoundData> top)
    {
        yield return new WaitForSeconds(1.3f);

        // Sorts into a new list, leaving the caller's list in its order; the list needs at least
        // three players or top[j] throws.
        top = top.OrderByDescending(o => o.Rating).ToList();

        // Runs j = 2, 1, 0, so the third-best card is added first and the best last, 0.4 s apart.
        for (var j = 2; j >= 0; j--)
        {
            var pl = Instantiate(Resources.Load("Players/TopPlayer"), Top_Player_Grid.transform.position, Quaternion.identity) as GameObject;
            pl.transform.parent = Top_Player_Grid.transform;
            // Setting the parent keeps world scale, so local scale is reset to one afterwards to
            // keep the prefab's size under the grid.
            pl.transform.localScale = Vector3.one;
            Top_Player_Grid.enabled = true;

            topPlayerList.Add(pl);

            // Children of the TopPlayer prefab are used by index: 0 name, 1 rating, 2 position, 3
            // player image, 4 nation flag, 5 club badge.
            pl.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(top[j].Card_Type);
            pl.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(top[j]);
            pl.transform.GetChild(1).GetComponent<UILabel>().text = "" + top[j].Rating;
            pl.transform.GetChild(2).GetComponent<UILabel>().text = top[j].Club_Position;
            pl.transform.GetChild(4).GetComponent<UISprite>().spriteName = top[j].Nationality;

            // "Gold Inform" shares the name color with "OTW" here, but falls into the grey else
            // branch for rating and position below.
            if (top[j].Card_Type == "Gold Inform" || top[j].Card_Type == "OTW")
            {
                pl.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (top[j].Card_Type == "Hero")
            {
                pl.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
            }
            else if (top[j].Card_Type == "SBC")
            {
                pl.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (top[j].Card_Type == "Scream")
            {
                pl.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            }
            else
            {
                pl.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            if (top[j].Card_Type == "OTW")
            {
                pl.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                pl.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (top[j].Card_Type == "SBC")
            {
                pl.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                pl.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (top[j].Card_Type == "Scream")
            {
                pl.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                pl.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            }
            else
            {
                pl.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                pl.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }
            // Image downloads run as separate coroutines on this manager, so the loop does not
            // wait for them.
            StartCoroutine(pl.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(top[j].Id));
            StartCoroutine(pl.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(top[j].Club_Id));
            yield return new WaitForSeconds(0.4f);
        }
    }

    void SetLane(List<RoundData> data)
    {
        List<RoundData> fwd = new List<RoundData>();
        List<RoundData> mdf = new List<RoundData>();
        List<RoundData> dfd = new List<RoundData>();
        int fwdAverage = 0;
        int mdfAverage = 0;
        int dfdAverage = 0;
        float fwdScore = 0;
        float mdfScore = 0;
        float dfdScore = 0;

        // A position whose LanePos is none of the three names is counted in no lane.
        for (int j = 0; j < data.Count; j++)
        {
            if (HelperUnityEngine.instance.LanePos(data[j].Club_Position) == ("Forwards"))
            {
                fwd.Add(data[j]);
                fwdAverage += data[j].Rating;
            }
            else if (HelperUnityEngine.instance.LanePos(data[j].Club_Position) == ("Midfielders"))
            {
                mdf.Add(data[j]);
                mdfAverage += data[j].Rating;
            }
            else if (HelperUnityEngine.instance.LanePos(data[j].Club_Position) == ("Defenders"))
            {
                dfd.Add(data[j]);
                dfdAverage += data[j].Rating;
            }
        }
        // Integer division truncates, e.g. ratings 85 and 82 give 167 / 2 = 83; a lane with no
        // players divides by zero and throws, so none of the three lane counters starts.
        fwdAverage /= fwd.Count;
        mdfAverage /= mdf.Count;
        dfdAverage /= dfd.Count;

        // Divider 1 means an 83 average fills 0.83; each counter starts from 0 after 2.5 s.
        StartCoroutine(SetScoreAnimation(fwdAverage, forwardsLabel, forwardFill, 2.5f, 1, fwdScore));
        StartCoroutine(SetScoreAnimation(mdfAverage, midfieldersLabel, midfieldersFill, 2.5f, 1, mdfScore));
        StartCoroutine(SetScoreAnimation(dfdAverage, defendersLabel, denfendersFill, 2.5f, 1, dfdScore));
    }

    IEnumerator SetNation(List<RoundData> data)
    {
        nationSprite.alpha = 0;
        nationName.text = string.Empty;
        nationPlayer.text = string.Empty;

        yield return new WaitForSeconds(3.5f);

        // Counts players per nationality; with an empty list nothing is picked and the flag stays
        // hidden from the reset above.
        Dictionary<string, int> myNationCounts = new Dictionary<string, int>();
        string[] nationalities = new string[data.Count];
        for (int j = 0; j < nationalities.Length; j++)
        {
            nationalities[j] = data[j].Nationality;
        }

        var ranking = nationalities.GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());

        foreach (var item in ranking)
        {
            myNationCounts.Add(item.Key, item.Value);
        }

        // Take(1) keeps the single highest count, so at most one nation is shown.
        foreach (KeyValuePair<string, int> item in myNationCounts.OrderByDescending(r => r.Value).Take(1))
        {
            nationSprite.alpha = 1;
            nationSprite.spriteName = item.Key;
            nationName.text = item.Key;
            nationPlayer.text = item.Value + " PLAYERS";
        }
    }

    IEnumerator SetLeague(List<RoundData> data)
    {
        leagueSprite.alpha = 0;
        leagueName.text = string.Empty;
        leaguePlayer.text = string.Empty;

        yield return new WaitForSeconds(3.5f);

        // Re-enabled before the try so the back button and simulate collider come back even when
        // league counting fails.
        UIManager.instance.backButton.SetActive(true);
        UIManager.instance.simulate.GetComponent<BoxCollider>().enabled = true;

        try
        {
            Dictionary<string, int> myleagueCounts = new Dictionary<string, int>();
            string[] leagues = new string[data.Count];
            for (int j = 0; j < leagues.Length; j++)
            {
                leagues[j] = data[j].League;
            }

            // A null league would make ToDictionary throw, which the catch below absorbs.
            var ranking = leagues.GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());

            foreach (var item in ranking)
            {
                myleagueCounts.Add(item.Key, item.Value);
            }

            foreach (KeyValuePair<string, int> item in myleagueCounts.OrderByDescending(r => r.Value).Take(1))
            {
                leagueSprite.alpha = 1;
                leagueSprite.spriteName = item.Key;
                leagueName.text = item.Key;
                leaguePlayer.text = item.Value + " PLAYERS";
            }
        }
        catch
        {
            // Any exception while counting is only logged, and the league row stays as empty as
            // the reset above left it.
            Debug.Log("Fucked up");
        }
    }

    IEnumerator SetSecondLeague(List<RoundData> data)
    {
        secondLeagueSprite.alpha = 0;
        secondLeagueName.text = string.Empty;
        secondLeaguePlayer.text = string.Empty;

        // Same 3.5 s delay as SetLeague; when the squad has only one league, both rows show it.
        yield return new WaitForSeconds(3.5f);

        try
        {
            Dictionary<string, int> myLeagueCounts = new Dictionary<string, int>();
            string[] leagues = new string[data.Count];
            for (int j = 0; j < leagues.Length; j++)
            {
                leagues[j] = data[j].League;
            }

            var ranking = leagues.GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());

            foreach (var item in ranking)
            {
                myLeagueCounts.Add(item.Key, item.Value);
            }

            // Ascending order, so this picks the league with the fewest players in the squad, not
            // the most common one already shown by SetLeague.
            foreach (KeyValuePair<string, int> item in myLeagueCounts.OrderBy(r => r.Value).Take(1))
            {
                secondLeagueSprite.alpha = 1;
                secondLeagueSprite.spriteName = item.Key;
                secondLeagueName.text = item.Key;
                secondLeaguePlayer.text = item.Value + " PLAYERS";
            }
        }
        catch
        {
            Debug.Log("Fucked up");
        }
    }

    IEnumerator SetScoreAnimation(float targetScore, UILabel text, UISprite spriteToFill, float waitTime, float divider, float totalScore)
    {
        // Counts totalScore up to targetScore one step per frame, writing the label and setting
        // the fill to score / 100 / divider.
        yield return new WaitForSeconds(waitTime);
        // If the start is already at or above the target, the loop never runs and the label keeps
        // its old text.
        while (totalScore < targetScore)
        {
            // The quotient is 1, so each frame adds 2: toward a target of 85 from 0 it shows 2, 4,
            // ... 84, then the clamp stops at 85 and the loop ends.
            totalScore += Time.smoothDeltaTime / Time.smoothDeltaTime + 1f;
            totalScore = Mathf.Clamp(totalScore, 0, targetScore);
            text.text = "" + totalScore.ToString();
            spriteToFill.fillAmount = totalScore / 100 / divider;
            yield return null;
        }
    }

    public void CloseSummary()
    {
        for (int j = 0; j < topPlayerList.Count; j++)
        {
            topPlayerList[j].SetActive(false);
            // Each card is moved out of the grid, so the next summary's grid starts with only its
            // new cards, and destroyed.
            topPlayerList[j].transform.parent = Manager.instance.UIRoot.transform;
            Destroy(topPlayerList[j]);
        }
        // Cleared so the next SetTopPlayers starts from an empty list.
        topPlayerList.Clear();
        UIManager.instance.backButton.SetActive(false);
        // Only the counted fills are zeroed; the chemistry and rating rings and the labels are
        // overwritten by the next SetSummary.
        squadRatingFill.fillAmount = 0;
        forwardFill.fillAmount = 0;
        midfieldersFill.fillAmount = 0;
        denfendersFill.fillAmount = 0;
        MainMenyManager.instance.enterDraft.SetActive(true);
        MainMenyManager.instance.FutsummaryPage.SetActive(false);
    }

    public void UpdateFutSummary()
    {
        // Shows the overall values as text, while SetSummary's rings use the passed arguments.
        team_ratingLabel.text = "" + ChemistryRatingManager.instance.overAllRating;
        team_chemistryLabel.text = "" + ChemistryRatingManager.instance.overAllchemistry;
    }

    public void UpdateSquadRating(float totalRating)
    {
        // Writes the value at once, without the counting animation.
        squadRatingLabel.text = "" + totalRating;
    }

    IEnumerator Fade(GameObject target, float waitTime, float time)
    {
        yield return new WaitForSeconds(waitTime);
        // Tweens the target's alpha to 1 over time seconds, starting once waitTime has passed.
        TweenAlpha.Begin(target, time, 1f, 0);
    }
}
