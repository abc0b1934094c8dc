/*
 * Covers the store: the five-tournament gift, social-follow rewards, rewarded videos, promo codes,
 * and screen changes with interstitial ads. Scripts answer dialogs with words such as "OK",
 * "Cancel" or "finished". Most tests restart on the same folder to check that coins and flags were
 * saved. Screens reports which screens are up, and SetPlayed stores a played-tournament count.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Names of the active children of UIRoot, leaving out the download window, joined by commas.
    /// </summary>
    static string Screens() => string.Join(",", Launcher.Find("UIRoot").transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf && t.gameObject != FaceDownloader.instance.download_window).Select(t => t.name));

    static void SetPlayed(int count)
    {
        // Saving the count lets it survive a restart and be read when the store opens.
        PlayerManager.instance.playedDrafts = count;
        PlayerManager.instance.Save();
    }

    [Fact]
    public void FiveTournamentsPayTheGiftOnceAndStartTournamentGiftEntersTheDraft()
    {
        string folder = Game.Start();
        SetPlayed(5);

        // The label is clicked twice, but only one gift is paid: 25000, not 50000. The first show
        // prints the collect text; after payment the label falls back to the zero-count text.
        string shown = Game.Play("call MainMenyManager.OpenStore", "show UIRoot/store",
            "click UIRoot/store/playedDrafts", "click UIRoot/store/playedDrafts", "show UIRoot/store");

        Assert.Contains("playedDrafts \"Click here to collect 25K coins! \" *", shown);
        Assert.Contains("playedDrafts \"Play 5 tournaments to earn 25K coins!\"\n", shown);
        Assert.Contains("gold_label_store \"25000\"", shown);
        Game.Start(folder);
        Assert.Equal(25000, PlayerManager.instance.gold);
        // After collecting, the played count is back to 0, and both values are saved.
        Assert.Equal(0, PlayerManager.instance.playedDrafts);

        // StartTournamentGift leaves only the draft screen active.
        Game.Play("call MainMenyManager.OpenStore", "call StoreManager.StartTournamentGift");
        Assert.Equal("enterDraft", Screens());
    }

    [Fact]
    public void StoreMessageFollowsThePlayedCount()
    {
        Game.Start();
        (int count, string text)[] expected =
        {
            (0, "Play 5 tournaments to earn 25K coins!"), (1, "Play 4 more tournaments to earn 25K coins!"),
            (3, "Play 2 more tournaments to earn 25K coins!"), (4, "Play 1 more tournament to earn 25K coins!"),
            (5, "Click here to collect 25K coins! "),
        };
        foreach (var (count, text) in expected)
        {
            // Count 0 is the fresh start, so nothing is stored for it. Count 4 expects the
            // singular "tournament".
            if (count > 0) SetPlayed(count);
            Game.Play("call MainMenyManager.OpenStore", "call MainMenyManager.CloseStore");
            Assert.Equal(text, StoreManager.instance.playedDrafts.text);
        }
    }

    [Fact]
    public void FollowingPaysOnOkOnlyAndIsNotOfferedAgainAfterARestart()
    {
        string folder = Game.Start();

        // Cancel pays nothing.
        Assert.Contains("Follow us on Twitter to earn 25000 coins?", Game.Play("call StoreManager.Twitter", "Cancel"));
        Assert.Equal(0, PlayerManager.instance.gold);
        // Twitter's offer is 25000, so after both OKs Instagram accounts for the other 100000 of
        // the 125000.
        string shown = Game.Play("call StoreManager.Twitter", "OK", "call StoreManager.Instagram", "OK", "show");
        Assert.Contains("[open] https://twitter.com/example_studio", shown);
        Assert.Contains("gold_label \"125000\"", shown);

        Game.Start(folder);
        // After a restart, Instagram and Twitter open their pages with no prompt and pay nothing.
        // Facebook still prompts, and its 25000 brings the total to 150000.
        shown = Game.Play("call StoreManager.Instagram", "call StoreManager.Twitter", "call StoreManager.Facebook", "OK");
        Assert.DoesNotContain("Follow us on Instagram", shown);
        Assert.DoesNotContain("Follow us on Twitter", shown);
        Assert.Contains("[open] https://www.instagram.com/example_studio/", shown);
        Assert.Contains("Follow us on Facebook to earn 25000 coins?", shown);
        Assert.Equal(150000, PlayerManager.instance.gold);
    }

    [Fact]
    public void OnlyAFinishedVideoPays()
    {
        string folder = Game.Start();

        // Three rewarded videos are played: only "finished" pays, while "skipped" and "failed" add
        // nothing, so gold is 100000.
        string shown = Game.Play("call StoreManager.RewardVideo", "finished", "call StoreManager.RewardVideo", "skipped",
            "call StoreManager.RewardVideo", "failed", "show");

        Assert.Contains("[ads] rewardedVideo", shown);
        Assert.Contains("gold_label \"100000\"", shown);
        Game.Start(folder);
        Assert.Equal(100000, PlayerManager.instance.gold);
    }

    [Fact]
    public void APromoCodePaysOnceAcrossRestartsAndAWrongOneNothing()
    {
        string folder = Game.Start();
        // Game start creates data_codes.txt in the folder.
        Assert.True(File.Exists(Path.Combine(folder, "data_codes.txt")));

        // The typed code pays 250000 coins the first time.
        string shown = Game.Play("call MainMenyManager.OpenStore", "type UIRoot/store/inputField B2GXZJYU",
            "call PromoCodeManager.UseCode", "show UIRoot/store");
        Assert.Contains("You got250000 COINS.", shown);
        Assert.Contains("gold_label_store \"250000\"", shown);

        Game.Start(folder);
        // After a restart the same code reports Used Code. The lower-case spelling and the empty
        // input each get "Wrong code", which is 2 occurrences, and gold stays 250000.
        shown = Game.Play("call MainMenyManager.OpenStore", "type UIRoot/store/inputField B2GXZJYU", "call PromoCodeManager.UseCode",
            "type UIRoot/store/inputField b2gxzjyu", "call PromoCodeManager.UseCode",
            "type UIRoot/store/inputField", "call PromoCodeManager.UseCode");
        Assert.Contains("Used Code.", shown);
        Assert.Equal(2, shown.Split("Wrong code, please try again.").Length - 1);
        Assert.Equal(250000, PlayerManager.instance.gold);
    }

    [Fact]
    public void ScreenChangesShowTheRightScreenAndAdsShowOnTheWayBack()
    {
        Game.Start();
        (string call, string screens, bool ad)[] steps =
        {
            ("MyClub", "myClub", false), ("MyDrafts", "myDrafts", false), ("BackToMyClub", "myClub", false),
            ("MyCards", "myCards", false), ("BackToMyClubFromMyCards", "myClub", false), ("BackFromMyClub", "mainMenu", true),
            ("MyClub", "myClub", false), ("OpenStore", "store", false), ("CloseStore", "mainMenu", true),
            ("OpenPacksShop", "packShoppage", false), ("OpenPacksPageFromShop", "packsPage", false),
            ("OpenShopFromPackPage", "packShoppage", false), ("ClosePacksShop", "mainMenu", true),
            ("OpenSquadBuilding", "squad_building", false), ("OpenSquadDraft", "squadDraft", false),
            ("MyCardsFromSquadDraft", "myCards", false), ("OpenFilterSquadDraft", "squadDraftFilter", false),
            ("BackFromFilterSquadDraft", "myCards", false), ("SquadDraftFromMyCards", "squadDraft", false),
            ("CloseSquadDraft", "squad_building", false), ("CloseSquadBuilding", "mainMenu", true),
        };
        // Each call is followed by 5 s so transitions finish. Only the returns to mainMenu print
        // an interstitial ad.
        foreach (var step in steps)
        {
            string shown = Game.Play("call MainMenyManager." + step.call, "wait 5");
            Assert.Equal(step.screens, Screens());
            Assert.Equal(step.ad, shown.Contains("[ad] interstitial"));
        }
        Game.Play("call MainMenyManager.MyCards");
        // Entering My Cards from My Club shows the normal back button, not the squad-draft one.
        Assert.True(MainMenyManager.instance.back_button_mycards.activeSelf);
        Assert.False(MainMenyManager.instance.back_button_mycards_squad_draft.activeSelf);
    }
}
