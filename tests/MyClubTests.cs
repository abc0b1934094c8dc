/*
 * Covers the My Club screens: saved drafts that persist across restarts and can be reopened, and
 * the My Cards collection with paging, name search and stacked filters. Tests drive the UI with
 * scripted commands and read back the SaveLoadManager, SaveLoadCards and FilterManager singletons.
 * OpenMyCards seeds a known collection, saves it and restarts from the same folder, so the cards
 * come from disk. The Cards, Names and Values helpers read only active objects, because the
 * screens keep hidden entries around.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MyClubTests
{
    /// <summary>
    /// The 11 starter slot names of the 4-4-2 layout, in the order the draft fills them.
    /// </summary>
    static readonly string[] Slots = { "GK", "LB", "LCB", "RCB", "RB", "LM", "LCM", "RCM", "RM", "LST", "RST" };

    [Fact]
    public void SavedDraftIsListedAfterARestartOpenedAndDeleted()
    {
        string folder = Game.Start();
        UnityEngine.Random.InitState(7);
        List<string> draft = new List<string> { "call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0" };
        // Fills the 11 starters plus one bench slot and one reserve slot. Each slot opens the
        // modal and takes its first card, and the draft is saved at the end.
        foreach (string slot in Slots.Select(s => "4-4-2(Clone)/" + s).Append("sub_menu/subGrid(Clone)/slots/SUB1").Append("res_menu/resGrid(Clone)/slots/RES1"))
            draft.AddRange(new[] { "click UIRoot/enterDraft/" + slot, "wait 3", "click UIRoot/enterDraft/modalPrefab/grid/Player(Clone)" });
        draft.Add("call OptionsManager.Save");
        Assert.Contains("[toast] Draft saved. Go to My Club.", Game.Play(draft.ToArray()));
        // One save produces exactly one entry in the drafts grid.
        Assert.Single(SaveLoadManager.instance.Draft_Grid.transform.Cast<Transform>());

        // Restarting from the same folder means the entry must be read back from disk.
        Game.Start(folder);
        Game.Play("call MainMenyManager.MyClub", "call MainMenyManager.MyDrafts");
        Transform entry = Assert.Single(SaveLoadManager.instance.Draft_Grid.transform.Cast<Transform>());
        Game.Play("click UIRoot/myDrafts/Draft_Grid/" + entry.name, "wait 1");

        Transform view = MainMenyManager.instance.showSavedDraft.transform;
        Assert.True(view.gameObject.activeSelf);
        Transform formation = view.Find("4-4-2(Clone)");
        // All 11 starters are drawn, and each label is coloured by placement rather than left
        // white.
        Assert.Equal(11, formation.Cast<Transform>().Count(t => t.name == "player(Clone)"));
        Assert.All(Slots, s => Assert.NotEqual(Color.white, formation.Find(s).GetChild(0).GetChild(0).GetComponent<UILabel>().color));
        Assert.NotNull(view.Find("sub_menu_saved/subGrid(Clone)/player(Clone)"));
        Assert.NotNull(view.Find("res_menu_saved/resGrid(Clone)/player(Clone)"));
        // At least one link line in the map has a colour other than white.
        Assert.Contains(view.Find("4-4-2 Map(Clone)").Cast<Transform>().SelectMany(t => t.Cast<Transform>()), l => l.GetComponent<UISprite>().color != Color.white);
        // The rating fill is the label value over 100, so a label of 78 gives 0.78.
        Assert.Equal(float.Parse(SaveLoadManager.instance.rating_label.text) / 100f, SaveLoadManager.instance.rating_sprite.fillAmount, 2);
        Assert.True(SaveLoadManager.instance.chemistry_sprite.fillAmount > 0);

        // OK answers the delete confirmation. The entry and the view are removed, and after a
        // restart nothing is saved.
        Game.Play("call SaveLoadManager.DeleteDraft", "OK");
        Assert.Empty(SaveLoadManager.instance.Draft_Grid.transform.Cast<Transform>());
        Assert.False(view.gameObject.activeSelf);
        Game.Start(folder);
        Assert.Empty(SaveLoadManager.instance.dataToSave);
    }

    [Fact]
    public void EntryTotalIsTheAverageRatingPlusTheStartersChemistry()
    {
        Game.Start();
        PlayerComparasion.instance.dataList = new List<RoundData>
        {
            new RoundData { teamID = "a", Rating = 80, Chemistry = 3 }, new RoundData { teamID = "a", Rating = 80, Chemistry = 5 },
        };
        Game.Play("call OptionsManager.Save");
        // Saving again with the same teamID updates that team's entry instead of adding a new one.
        PlayerComparasion.instance.dataList.Add(new RoundData { teamID = "a", Rating = 71, Chemistry = 9, Sub = true });
        Game.Play("call OptionsManager.Save");
        PlayerComparasion.instance.dataList = new List<RoundData> { new RoundData { teamID = "b", Rating = 90, Chemistry = 1 } };
        Game.Play("call OptionsManager.Save");

        // Team a is the mean rating (80 + 80 + 71) / 3 = 77 plus the starters' chemistry 3 + 5,
        // giving 85; the sub's 9 is not counted. Team b is 90 + 1 = 91.
        Assert.Equal(new[] { "85", "91" }, SaveLoadManager.instance.Draft_Grid.transform.Cast<Transform>().Select(e => e.GetChild(0).GetComponent<UILabel>().text));
        // Four cards are stored: the three latest for team a and one for team b.
        Assert.Equal(4, SaveLoadManager.instance.dataToSave.Count);
    }

    /// <summary>A collection of the pool's first 30 cards, one of them twice, and one card of another league; then My Cards.</summary>
    static void OpenMyCards()
    {
        string folder = Game.Start();
        RoundData[] pool = PlayerGenerator.instance.allRoundData;
        SaveLoadCards.instance.cardToSave.AddRange(pool.Take(30).Append(pool[0]).Append(pool.First(r => r.League != "Northmoor League")));
        // Save writes cardToSave, so the restart that follows reads the collection back.
        SaveLoadCards.instance.Save();
        Game.Start(folder);
        Game.Play("wait 4", "call MainMenyManager.MyClub", "call MainMenyManager.MyCards", "call FilterManager.Load_PlayerData", "wait 1");
    }

    /// <summary>
    /// Only active card objects count, so hidden ones are ignored.
    /// </summary>
    static List<Transform> Cards => SaveLoadCards.instance.dataObjects.Where(o => o.activeSelf).Select(o => o.transform).ToList();

    static string[] Names => Cards.Select(c => c.GetChild(0).GetComponent<UILabel>().text).ToArray();

    /// <summary>
    /// Each visible value button, given as its name and its count label, for example Silver 3.
    /// </summary>
    static string[] Values => FilterManager.instance.in_filter_grid.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
        .Select(t => t.name + " " + t.GetChild(1).GetComponent<UILabel>().text).ToArray();

    static GameObject Filter(string property) => FilterManager.instance.base_filter_grid.transform.Find(property).gameObject;

    [Fact]
    public void MyCardsPagesSearchesAndFilters()
    {
        OpenMyCards();
        // The 32 stored cards fold to 31 entries, with the duplicate shown once. At 12 per page
        // this gives pages of 12, 12 and 7.
        Assert.Equal("1 / 3", UIManager.instance.page_count.text);
        Assert.Equal(12, Cards.Count);
        Assert.Equal("85", Cards[0].GetChild(1).GetComponent<UILabel>().text);
        // Child 7 is the duplicate badge, and it is active on only one card, labelled with the
        // count 2.
        Transform twice = Cards.Single(c => c.GetChild(7).gameObject.activeSelf);
        Assert.Equal(PlayerGenerator.instance.allRoundData[0].Id, twice.name);
        Assert.Equal("2", twice.GetChild(7).GetChild(0).GetChild(0).GetComponent<UILabel>().text);

        // A third forward press stays on page 3.
        Game.Play("call FilterManager.Page_Forward", "wait 1", "call FilterManager.Page_Forward", "wait 1", "call FilterManager.Page_Forward", "wait 1");
        Assert.Equal("3 / 3", UIManager.instance.page_count.text);
        Assert.Equal(7, Cards.Count);
        Game.Play("call FilterManager.Page_Backward", "wait 1");
        Assert.Equal("2 / 3", UIManager.instance.page_count.text);

        Game.Play("type UIRoot/myCards/playername_textInput Tor", "call FilterManager.OnTypePlayerName", "wait 1");
        Assert.Equal(new[] { "Torani", "Torick", "Torez", "Torec" }, Names);
        // OnDelete clears the search before the next query is typed, and finally restores the full
        // page of 12.
        Game.Play("call FilterManager.OnDelete", "wait 1", "type UIRoot/myCards/playername_textInput tor", "call FilterManager.OnTypePlayerName", "wait 1");
        Assert.Equal(new[] { "Zamero", "Aldstrom" }, Names);
        Game.Play("call FilterManager.OnDelete", "wait 1");
        Assert.Equal(12, Cards.Count);

        // Opening Card_Type lists each value along with its count.
        Game.Play("call FilterManager.OpenMainFilter", "click UIRoot/myCards/base_filter_grid/Card_Type", "wait 1");
        Assert.Contains("Silver 3", Values);
        Game.Play("click UIRoot/myCards/in_filter_grid/Silver", "wait 1");
        Assert.Equal(new[] { "Rossen", "Belick", "Normont" }, Names);
        Assert.Equal("Silver", Filter("Card_Type").transform.GetChild(1).GetComponent<UILabel>().text);
        // A chosen filter disables its own button until Reset, which restores the QUALITY label
        // and page 1.
        Assert.False(Filter("Card_Type").GetComponent<BoxCollider>().enabled);
        Game.Play("call FilterManager.Reset", "wait 1");
        Assert.Equal("QUALITY", Filter("Card_Type").transform.GetChild(1).GetComponent<UILabel>().text);
        Assert.Equal("1 / 3", UIManager.instance.page_count.text);

        // More nations than the 65 pooled filter buttons: every nation still gets its button.
        SaveLoadCards.instance.cardToSave.AddRange(Enumerable.Range(0, 70).Select(i => new RoundData { Id = "n" + i, Name = "A N" + i, Nationality = "N" + i, Rating = 1 }));
        Game.Play("call FilterManager.Load_PlayerData", "wait 1", "call FilterManager.OpenMainFilter", "click UIRoot/myCards/base_filter_grid/Nationality", "wait 8");
        // One button for each distinct nation in the data, N69 included.
        Assert.Equal(FilterManager.instance.data.Select(r => r.Nationality).Distinct().Count(), Values.Length);
        Assert.Contains("N69 1", Values);
    }

    [Fact]
    public void ClubFilterNeedsALeagueAndFiltersStack()
    {
        OpenMyCards();
        string[] reopen = { "call FilterManager.OpenMainFilter", "call FilterManager.OpenBaseFilter" };

        // Club before League is refused with a toast and shows no values.
        Assert.Contains("[toast] Choose the league first", Game.Play("call FilterManager.OpenMainFilter", "click UIRoot/myCards/base_filter_grid/Club", "wait 1"));
        Assert.Empty(Values);

        // reopen brings the filter menus back between picks. League is chosen first, and Club then
        // lists that league's clubs with their counts.
        Game.Play(reopen.Concat(new[] { "click UIRoot/myCards/base_filter_grid/League", "wait 1", "click UIRoot/myCards/in_filter_grid/Northmoor League", "wait 1" })
            .Concat(reopen).Concat(new[] { "click UIRoot/myCards/base_filter_grid/Club", "wait 1" }).ToArray());
        Assert.Equal(new[] { "Ashcombe Wanderers 5", "Dunmere United 14", "Kestrelford Athletic 11" }, Values);

        Game.Play(new[] { "click UIRoot/myCards/in_filter_grid/Kestrelford Athletic", "wait 1" }.Concat(reopen)
            .Concat(new[] { "click UIRoot/myCards/base_filter_grid/Club_Position", "wait 1" }).ToArray());
        Assert.Contains("ST 2", Values);
        Game.Play("click UIRoot/myCards/in_filter_grid/ST", "wait 1");
        Assert.Equal(new[] { "Casander", "Torick" }, Names);
        // League, Club and position stack down to two cards, and each chosen button stays
        // disabled.
        Assert.All(new[] { "League", "Club", "Club_Position" }, p => Assert.False(Filter(p).GetComponent<BoxCollider>().enabled));

        Game.Play("call FilterManager.Reset", "wait 1");
        // Reset brings back all 31 entries and re-enables the buttons, after which Club again
        // needs a league.
        Assert.Equal(31, FilterManager.instance.data.Count);
        Assert.All(new[] { "League", "Club", "Club_Position" }, p => Assert.True(Filter(p).GetComponent<BoxCollider>().enabled));
        Assert.Contains("[toast] Choose the league first", Game.Play("call FilterManager.OpenMainFilter", "click UIRoot/myCards/base_filter_grid/Club", "wait 1"));
    }
}
