/*
 * Drives the settings menu's Save, Finish, Share and Restart actions through the scripted
 * Game.Play runner. Each test checks the toasts printed during the script, the files written into
 * the folder Game.Start returns, and the scene state afterwards. Every test begins with
 * Game.Start. DraftTwo puts two picked cards in the draft, so Save has something to write while
 * Finish still sees the draft as unfinished. FinishShowsTheSquadSummary instead fills the
 * managers' lists directly, so every number on the summary follows from the cards it builds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Id, Name and Club all derive from id, so the cards stay distinct; e.g. Card(3, "RB", 73,
    /// "Spain", "Liga Solara") gives Id "3", Name "P 3" and Club "C3".
    /// </summary>
    static RoundData Card(int id, string position, int rating, string nation, string league)
    {
        return new RoundData { Id = "" + id, Name = "P " + id, Club_Position = position, Rating = rating, Nationality = nation, League = league, Club = "C" + id, Card_Type = "Gold" };
    }

    /// <summary>Picks the first offered card for the goalkeeper and the first substitute.</summary>
    static void DraftTwo()
    {
        // Enters the draft and picks formation 0, whose slots carry 4-4-2 names. It opens the GK
        // slot and takes the first card in the offer grid, then does the same for SUB1. Each wait
        // gives the offer modal time to appear before the click.
        Game.Play("call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0",
            "click UIRoot/enterDraft/4-4-2(Clone)/GK", "wait 3", "click UIRoot/enterDraft/modalPrefab/grid/Player(Clone)",
            "click UIRoot/enterDraft/sub_menu/subGrid(Clone)/slots/SUB1", "wait 3", "click UIRoot/enterDraft/modalPrefab/grid/Player(Clone)");
    }

    [Fact]
    public void SaveWritesTheDraftWithItsDate()
    {
        string folder = Game.Start();
        DraftTwo();
        Game.Play("call UIManager.OpenSettings", "wait 0.5");

        // Game.Play returns the text printed while its script ran, which is where the toast is
        // looked for.
        string shown = Game.Play("call OptionsManager.Save", "wait 0.5");

        Assert.Contains("[toast] Draft saved. Go to My Club.", shown);
        string saved = File.ReadAllText(Path.Combine(folder, "data_saved.txt"));
        // Every card in the draft list must appear in the saved file with both its Id and its
        // Date_Added element.
        foreach (RoundData card in PlayerComparasion.instance.dataList)
        {
            Assert.Contains("<Id>" + card.Id + "</Id>", saved);
            Assert.Contains("<Date_Added>" + card.Date_Added + "</Date_Added>", saved);
        }
        // After Save, the settings window sits at local y -900.
        Assert.Equal(-900f, UIManager.instance.settingWindow.transform.localPosition.y);
    }

    [Fact]
    public void SaveAndFinishRefuseAnUnfinishedDraft()
    {
        string folder = Game.Start();
        Game.Play("call UIManager.OpenSettings", "wait 0.5");

        // Save is tried before any pick, so the zero-player toast is shown and no data_saved.txt
        // is written.
        string empty = Game.Play("call OptionsManager.Save", "wait 0.5");
        DraftTwo();
        // Only 2 of the draft's 23 places are filled, so Finish asks for 23 - 2 = 21 more.
        string early = Game.Play("call OptionsManager.Finish", "wait 4");

        Assert.Contains("[toast] You can't save a draft with 0 players.", empty);
        Assert.False(File.Exists(Path.Combine(folder, "data_saved.txt")));
        Assert.Equal(-900f, UIManager.instance.settingWindow.transform.localPosition.y);
        Assert.Contains("[toast] Please pick 21 more players to finish the draft.", early);
        // A refused Finish leaves the draft screen up and the summary page hidden.
        Assert.False(MainMenyManager.instance.FutsummaryPage.activeSelf);
        Assert.True(MainMenyManager.instance.enterDraft.activeSelf);
    }

    [Fact]
    public void FinishShowsTheSquadSummary()
    {
        Game.Start();
        string[] positions = { "GK", "LB", "CB", "CB", "RB", "CM", "CM", "CAM", "LW", "ST", "ST" };
        // Builds 23 cards. Cards 0-10 take the listed positions, rated 70 to 80; the rest are CDM
        // rated 65. Cards 0-5 are Spain and 6-22 Italy, which gives 17 Italians. Cards 0-11 play
        // in Liga Solara (12), 12-20 in Serie Lumina (9) and 21-22 in Legends (2).
        RoundData[] squad = Enumerable.Range(0, 23).Select(i => Card(i, i < 11 ? positions[i] : "CDM", i < 11 ? 70 + i : 65,
            i < 6 ? "Spain" : "Italy", i < 12 ? "Liga Solara" : i < 21 ? "Serie Lumina" : "Legends")).ToArray();
        PlayerComparasion.instance.dataList.AddRange(squad);
        // Only the first eleven are starters, and only they feed the top-player and line averages.
        FutSummaryManager.instance.startPlayers.AddRange(squad.Take(11));
        ChemistryRatingManager.instance.overAllRating = 75;
        ChemistryRatingManager.instance.overAllchemistry = 92;
        Game.Play("call MainMenyManager.EnterDraft", "wait 3");
        FutSummaryManager summary = FutSummaryManager.instance;

        Game.Play("call OptionsManager.Finish", "wait 3.3");

        Assert.True(MainMenyManager.instance.FutsummaryPage.activeSelf);
        Assert.False(MainMenyManager.instance.enterDraft.activeSelf);
        // The team labels echo the rating and chemistry set on ChemistryRatingManager above.
        Assert.Equal(("75", "92"), (summary.team_ratingLabel.text, summary.team_chemistryLabel.text));
        // 167 equals 75 + 92, the two values set above.
        Assert.Equal("167", summary.squadRatingLabel.text);
        // The top-player grid shows the three highest starter ratings, cards 8-10, in the order
        // the grid holds them.
        Assert.Equal(new[] { "78", "79", "80" }, summary.Top_Player_Grid.transform.Cast<Transform>().Select(t => t.GetChild(1).GetComponent<UILabel>().text));
        // At 3.3 s the back button and the simulate collider are still off; one more second
        // (below) turns both on.
        Assert.False(UIManager.instance.backButton.activeSelf);
        Assert.False(UIManager.instance.simulate.GetComponent<BoxCollider>().enabled);

        Game.Play("wait 1");

        Assert.True(UIManager.instance.backButton.activeSelf);
        Assert.True(UIManager.instance.simulate.GetComponent<BoxCollider>().enabled);
        // Italy leads with cards 6-22 (17). Liga Solara is the first league with 12, and the
        // second league slot shows Legends with 2.
        Assert.Equal(("Italy", "17 PLAYERS"), (summary.nationName.text, summary.nationPlayer.text));
        Assert.Equal(("Liga Solara", "12 PLAYERS"), (summary.leagueName.text, summary.leaguePlayer.text));
        Assert.Equal(("Legends", "2 PLAYERS"), (summary.secondLeagueName.text, summary.secondLeaguePlayer.text));
        // Forwards LW, ST, ST: (78+79+80)/3 = 79. Midfielders CM, CM, CAM: (75+76+77)/3 = 76.
        // Defenders LB, CB, CB, RB: (71+72+73+74)/4 = 72.5, shown as 72.
        Assert.Equal(("79", "76", "72"), (summary.forwardsLabel.text, summary.midfieldersLabel.text, summary.defendersLabel.text));

        // Opening the simulator swaps the summary page for the simulate panel.
        Game.Play("call UIManager.OpenSimulate");
        Assert.True(UIManager.instance.simulatePanel.activeSelf);
        Assert.False(MainMenyManager.instance.FutsummaryPage.activeSelf);
    }

    [Fact]
    public void ShareSendsAScreenshot()
    {
        string folder = Game.Start();

        // Share writes screenshot.png into the game folder, and the printed share line names that
        // file.
        string shown = Game.Play("call OptionsManager.Share", "wait 0.5");

        string file = Path.Combine(folder, "screenshot.png");
        Assert.True(File.Exists(file));
        Assert.Contains("[share]  + " + file, shown);
    }

    [Fact]
    public void RestartDropsTheDraftButKeepsTheCoinsAndThePool()
    {
        Game.Start();
        PlayerGenerator pool = PlayerGenerator.instance;
        // The coins are saved before drafting, to check that Restart keeps them.
        PlayerManager.instance.gold = 700;
        PlayerManager.instance.Save();
        DraftTwo();

        Game.Play("call OptionsManager.Restart", "wait 0.5");

        // Restart must keep the very same PlayerGenerator: one behaviour, one root of that name,
        // and an unchanged instance, so the card pool is not loaded twice.
        Assert.Same(pool, Engine.Behaviours.OfType<PlayerGenerator>().Single());
        Assert.Single(Engine.Roots, r => r.name == "PlayerGenerator");
        Assert.Same(pool, PlayerGenerator.instance);
        // The draft list is emptied, the formation clone is gone and the draft screen is closed.
        Assert.Empty(PlayerComparasion.instance.dataList);
        Assert.Null(Manager.instance.formationClone);
        Assert.False(MainMenyManager.instance.enterDraft.activeSelf);
        Assert.Equal("700", UIManager.instance.gold_label.text);
        // A new draft after the restart starts from zero and ends with exactly the two new picks.
        DraftTwo();
        Assert.Equal(2, PlayerComparasion.instance.dataList.Count);
    }
}
