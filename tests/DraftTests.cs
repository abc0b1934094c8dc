/*
 * Drives the draft screen through the Game test harness. Each test calls Game.Start, plays
 * scripted commands such as click, wait and call, then checks the singleton managers. Helpers
 * build RoundData cards and place them into named slots the same way a modal pick does. PathOf
 * rebuilds a clickable scene path for any placed object, so a test can mix direct placement with
 * scripted clicks. Random.InitState before a script fixes which cards the modal offers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DraftTests
{
    /// <summary>
    /// Scene path prefix of the draft screen under the UI root; click commands append a child path
    /// to it.
    /// </summary>
    const string Draft = "UIRoot/enterDraft/";

    /// <summary>
    /// By default every card shares nation N, league L, club C and rating 80, so cards differ in
    /// links only where a test overrides them. Card_Type is always Gold.
    /// </summary>
    static RoundData Card(string id, string position, string nation = "N", string league = "L", string club = "C", int rating = 80)
    {
        return new RoundData { Id = id, Name = "A " + id, Club_Position = position, Nationality = nation, League = league, Club = club, Rating = rating, Card_Type = "Gold" };
    }

    /// <summary>Places a card into a slot of the draft screen the way a pick from the modal does.</summary>
    static void Place(string slot, RoundData data, bool sub)
    {
        // First throws if no slot has that name, so a formation must already be set before
        // placing.
        GameObject go = Manager.instance.formationList.First(s => s.name == slot);
        // The slot's own UISprite is handed over as the target, and sub is passed straight through
        // as the bench flag.
        Manager.instance.SetPlayerSlot(slot, data.Name, data, sub, go.GetComponent<UISprite>());
    }

    /// <summary>
    /// Single needs exactly one active object with that name; inactive objects with the same name
    /// are skipped by the activeSelf check.
    /// </summary>
    static GameObject Placed(string slot) => Manager.instance.formationAtRunTime.Single(p => p.name == slot && p.activeSelf);

    static string PathOf(GameObject go)
    {
        string path = go.name;
        // Walks up to the root, prefixing each parent's name. For example, GK under 4-4-2(Clone)
        // under enterDraft under UIRoot gives UIRoot/enterDraft/4-4-2(Clone)/GK.
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        // Counts earlier siblings with the same name so that duplicates can be told apart. The
        // first Player(Clone) gets no suffix and the third gets #2. A root object throws here,
        // since its parent is null.
        int same = go.transform.parent.Cast<Transform>().TakeWhile(t => t != go.transform).Count(t => t.name == go.name);
        return same > 0 ? path + "#" + same : path;
    }

    [Fact]
    public void AFullDraftFillsTheTwentyThreeSlots()
    {
        Game.Start();
        // A fixed seed makes the modal's offers, and so the whole draft, repeatable.
        Random.InitState(4);
        Game.Play("call MainMenyManager.EnterDraft", "wait 3");
        // Takes the name of the first entry in the formation modal's grid, reached as child 0 of
        // its third child.
        string formation = Manager.instance.formationModalPrefab.transform.GetChild(2).GetChild(0).name;

        Game.Play("click " + Draft + "formationModalPrefab/grid/" + formation);
        Assert.False(Manager.instance.formationModalPrefab.activeSelf);
        List<string> lines = new List<string>();
        // ToList snapshots the slots before any pick runs. Each slot then opens the modal, waits
        // for it to fill and takes the first offered card.
        foreach (GameObject slot in Manager.instance.formationList.ToList())
            lines.AddRange(new[] { "click " + PathOf(slot), "wait 3", "click " + Draft + "modalPrefab/grid/Player(Clone)" });
        string shown = Game.Play(lines.ToArray());

        Assert.Equal(formation + "(Clone)", Manager.instance.formationClone.name);
        // 23 picks, all with distinct Ids, so the modal never offers a card that is already
        // placed; 12 of them go to the bench.
        Assert.Equal(23, PlayerComparasion.instance.dataList.Count);
        Assert.Equal(23, PlayerComparasion.instance.dataList.Select(d => d.Id).Distinct().Count());
        Assert.Equal(12, PlayerComparasion.instance.dataList.Count(d => d.Sub));
        Assert.True(UIManager.instance.finishButton.activeSelf);
        int chemistry = ChemistryRatingManager.instance.overAllchemistry;
        Assert.InRange(chemistry, 0, 100);
        Assert.Equal("" + chemistry, UIManager.instance.chemistryLabel.text);
        // The fill amount is the chemistry over 100, compared to 3 decimal places.
        Assert.Equal(chemistry / 100f, UIManager.instance.chemistryFill.fillAmount, 3);
        Assert.Equal("" + ChemistryRatingManager.instance.overAllRating, UIManager.instance.ratingLabel.text);
        Assert.DoesNotContain("[exception]", shown);
    }

    [Fact]
    public void ThePickModalOffersFreshCardsForTheSlot()
    {
        Game.Start();
        Random.InitState(7);
        // SetFormation 0 builds the 4-4-2 layout, which is what makes the GK slot path exist.
        Game.Play("call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0", "click " + Draft + "4-4-2(Clone)/GK", "wait 3");
        List<RoundData> keepers = Offered();
        // While the modal is open, the first slot's trigger is disabled and both the pitch and the
        // bench menu are hidden.
        Assert.False(Manager.instance.formationList[0].GetComponent<UIEventTrigger>().enabled);
        Assert.False(Manager.instance.formationClone.activeSelf);
        Assert.False(Manager.instance.sub_menu.gameObject.activeSelf);

        // Picks a keeper, then opens the first bench slot to get a second round of offers.
        Game.Play("click " + Draft + "modalPrefab/grid/Player(Clone)", "click " + Draft + "sub_menu/subGrid(Clone)/slots/SUB1", "wait 3");
        List<RoundData> bench = Offered();

        Assert.Equal(5, keepers.Count);
        Assert.All(keepers, c => Assert.Equal("GK", c.Club_Position));
        Assert.Equal(5, bench.Count);
        Assert.All(bench, c => Assert.True(c.Rating >= 75 && c.Card_Type != "Icon"));
        // Ten distinct Ids across the two rounds, so the bench offer repeats none of the keeper
        // offer.
        Assert.Equal(10, keepers.Concat(bench).Select(c => c.Id).Distinct().Count());
    }

    static List<RoundData> Offered()
    {
        // Reads each offered card back from the third parameter of its first onClick delegate.
        return Manager.instance.setModalPlayers.Select(p => (RoundData)p.GetComponent<UIEventTrigger>().onClick[0].parameters[2].value).ToList();
    }

    [Fact]
    public void HoldingTheHoldButtonPeeksAtTheFormation()
    {
        Game.Start();
        Game.Play("call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0", "click " + Draft + "4-4-2(Clone)/GK", "wait 3");
        UIWidget modal = Manager.instance.modalPrefab.GetComponent<UIWidget>();
        GameObject hold = Manager.instance.modalPrefab.transform.Find("hold").gameObject;

        // A half-second hold still leaves the modal fully visible.
        Game.Play("hold " + Draft + "modalPrefab/hold 0.5");
        Assert.Equal(1f, modal.alpha);
        // Sends OnPress(true) to every behaviour on the hold button with no release. After 1.5 s
        // the modal is faded out and the pitch is shown.
        foreach (MonoBehaviour mb in hold.GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnPress", true);
        Engine.Wait(1.5f);
        Assert.Equal(0f, modal.alpha);
        Assert.True(Manager.instance.formationClone.activeSelf);
        // A full two-second hold ends with the modal back at alpha 1 and the pitch hidden again.
        Game.Play("hold " + Draft + "modalPrefab/hold 2");
        Assert.Equal(1f, modal.alpha);
        Assert.False(Manager.instance.formationClone.activeSelf);
    }

    [Fact]
    public void ChemistryCounterGivesTheBandOfTheLinks()
    {
        Game.Start();
        // Builds a card with a link count, a placement (0 in position, 1 out, 2 totally out),
        // orange and green link counts, and a starting chemistry of 5. It returns the value that
        // ChemistryCounter sets.
        int Count(int links, int place, int orange, int green)
        {
            RoundData d = new RoundData { PossibleMatch = links, InPoisiton = place == 0, OutOfPosition = place == 1, TotalyOutOfPosition = place == 2, Orange = orange, Green = green, Chemistry = 5 };
            return MapManager.instance.ChemistryCounter(d).Chemistry;
        }

        // Each row pins one band. For example, two links in position give 4, which one orange link
        // raises to 7 and one green link raises to 10.
        Assert.Equal(new[] { 4, 7, 10 }, new[] { Count(2, 0, 0, 0), Count(2, 0, 1, 0), Count(2, 0, 0, 1) });
        Assert.Equal(new[] { 3, 6, 9 }, new[] { Count(3, 1, 0, 0), Count(3, 1, 1, 0), Count(3, 1, 3, 0) });
        Assert.Equal(new[] { 2, 3, 5 }, new[] { Count(4, 2, 0, 0), Count(4, 2, 4, 0), Count(4, 2, 1, 0) });
        Assert.Equal(new[] { 7, 10, 5 }, new[] { Count(5, 0, 2, 0), Count(5, 0, 5, 0), Count(5, 0, 1, 0) });
        // Chemistry clamps 110 down to 100 and leaves 99 unchanged.
        Assert.Equal(new[] { 100, 99 }, new[] { ChemistryRatingManager.instance.Chemistry(110), ChemistryRatingManager.instance.Chemistry(99) });
    }

    [Fact]
    public void ThePositionGivesTheColourAndTheBaseChemistry()
    {
        Game.Start();
        Game.Play("call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0");
        // striker is listed as a GK, with a nation, league and club shared by no other card, and a
        // rating of 60.
        RoundData keeper = Card("1", "GK"), playmaker = Card("2", "CAM"), winger = Card("3", "LM", league: "M", club: "D"), striker = Card("4", "GK", "P", "Q", "R", 60);

        Place("GK", keeper, false);
        Place("LM", winger, false);
        Place("LCM", playmaker, false);
        Place("RST", striker, false);

        Transform pitch = Manager.instance.formationClone.transform;
        UILabel Label(string slot) => pitch.Find(slot).GetChild(0).GetChild(0).GetComponent<UILabel>();
        Color yellow = new Color(1f, 0.92f, 0.016f, 1f);
        // Label colour follows placement: green in position, yellow out of position, and the red
        // hex when totally out of position.
        Assert.Equal(Color.green, Label("GK").color);
        Assert.Equal(yellow, Label("LCM").color);
        Assert.Equal(HelperUnityEngine.instance.HexToColor("FF3636"), Label("RST").color);
        Assert.Equal(new[] { 4, 3, 7, 2 }, new[] { keeper.Chemistry, playmaker.Chemistry, winger.Chemistry, striker.Chemistry });
        Assert.True(keeper.InPoisiton && playmaker.OutOfPosition && striker.TotalyOutOfPosition);
        Assert.Equal(1, playmaker.Orange);
        // The link line between LCM and LM turns yellow, matching the playmaker's single orange
        // link.
        Assert.Equal(yellow, MapManager.instance.activeMap.Find("LCM/LM").GetComponent<UISprite>().color);
        // 16 is the sum of the four cards' chemistry: 4 + 3 + 7 + 2.
        Assert.Equal(16, ChemistryRatingManager.instance.overAllchemistry);
        // 75 is the mean of the ratings: (80 + 80 + 80 + 60) / 4.
        Assert.Equal(75, ChemistryRatingManager.instance.overAllRating);
        Assert.Equal("75", UIManager.instance.ratingLabel.text);
    }

    [Fact]
    public void APlacedStarterSwapsWithASubButTwoSubsAreRefused()
    {
        Game.Start();
        Game.Play("call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0");
        RoundData keeper = Card("1", "GK"), sub = Card("2", "CB", rating: 70), other = Card("3", "ST", rating: 90);
        Place("GK", keeper, false);
        Place("SUB1", sub, true);
        Place("SUB2", other, true);

        // Selecting the keeper and then an empty starter slot is refused with a toast. The keeper
        // stays selected, dimmed to alpha 0.45.
        string shown = Game.Play("click " + PathOf(Placed("GK")), "wait 1", "click " + Draft + "4-4-2(Clone)/LB");
        Assert.Contains("[toast] You can't swap with empty player.", shown);
        Assert.False(Manager.instance.modalPrefab.activeSelf);
        Assert.Equal(0.45f, Placed("GK").GetComponent<UIWidget>().alpha, 2);
        // Clicking the filled bench slot then completes the swap: the two cards trade position and
        // Sub flag.
        Game.Play("click " + PathOf(Placed("SUB1")), "wait 1");

        Assert.False(Manager.instance.switchOn);
        Assert.Equal(("SUB1", true), (keeper.Computer_Position, keeper.Sub));
        Assert.Equal(("GK", false), (sub.Computer_Position, sub.Sub));
        Assert.Equal("2", Placed("GK").transform.GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal(2, ChemistryRatingManager.instance.overAllchemistry);
        Assert.Equal("80", UIManager.instance.ratingLabel.text);
        // startPlayers now holds only the one starter that is left, the former sub.
        Assert.Equal(new[] { sub }, FutSummaryManager.instance.startPlayers);

        // Selecting two bench cards in turn swaps nothing. Selection is cleared and both return to
        // full alpha.
        Game.Play("click " + PathOf(Placed("SUB1")), "click " + PathOf(Placed("SUB2")), "wait 1");

        Assert.False(Manager.instance.switchOn || keeper.ReadyToSwitch || other.ReadyToSwitch);
        Assert.Equal(("SUB1", "SUB2"), (keeper.Computer_Position, other.Computer_Position));
        Assert.Equal(1f, Placed("SUB1").GetComponent<UIWidget>().alpha);
        Assert.Equal(1f, Placed("SUB2").GetComponent<UIWidget>().alpha);
    }
}
