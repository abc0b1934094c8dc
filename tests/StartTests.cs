/*
 * Checks a fresh start: the card pool and the manager singletons load, the draft offers five
 * distinct formations, Matchup picks the favoured team, and saved cards survive a restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneMainLoadsThePoolAndTheScripts()
    {
        Game.Start();

        Assert.True(PlayerGenerator.instance.allRoundData.Length > 300);
        Assert.NotNull(Manager.instance.UIRoot);
        Assert.Equal(24, Manager.instance.formationsPrefab.Length);
        Assert.NotNull(UIManager.instance.gold_label);
        Assert.NotNull(SaveLoadCards.instance);
        string shown = Game.Play("show");
        // The root show printout has gold at "0" and does not list enterDraft.
        Assert.Contains("gold_label \"0\"", shown);
        Assert.DoesNotContain("enterDraft", shown);
    }

    [Fact]
    public void EnterDraftOffersFiveDistinctFormations()
    {
        Game.Start();

        string shown = Game.Play("call MainMenyManager.EnterDraft", "wait 3", "show UIRoot/enterDraft/formationModalPrefab/grid");

        // Formation names are the lines indented exactly two spaces in show's output, the grid's
        // direct children; deeper lines are skipped.
        List<string> offered = shown.Split('\n').Where(l => l.StartsWith("  ") && !l.StartsWith("    ")).Select(l => l.Trim()).ToList();
        Assert.Equal(5, offered.Distinct().Count());
        Assert.True(Manager.instance.randomFormation.activeSelf);
    }

    [Fact]
    public void MatchupFavoursTheHigherRatingAndTeamOneOnATie()
    {
        // Only the card's Rating matters here. b wins 85 to 80, and a and c tie at 80, so the
        // first team, a, is returned.
        Team a = new Team("A", 1, new RoundData { Rating = 80 });
        Team b = new Team("B", 2, new RoundData { Rating = 85 });
        Team c = new Team("C", 3, new RoundData { Rating = 80 });

        Assert.Same(b, new Matchup(a, b).GetFavored());
        Assert.Same(a, new Matchup(a, c).GetFavored());
    }

    [Fact]
    public void SaveLoadCardsKeepsItsCardsAcrossAStart()
    {
        string folder = Game.Start();
        // dups is set to 2 so the reload checks more than the Name.
        SaveLoadCards.instance.cardToSave.Add(new RoundData { Id = "101", Name = "Kept Card", dups = 2 });
        SaveLoadCards.instance.Save();

        Game.Start(folder);

        RoundData kept = Assert.Single(SaveLoadCards.instance.cardToSave);
        Assert.Equal("Kept Card", kept.Name);
        Assert.Equal(2, kept.dups);
    }
}
