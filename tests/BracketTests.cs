/*
 * Runs the game through Game.Start and scripted Game.Play commands and checks the tournament
 * feature end to end: how the badge brackets pair seeds and fill later rounds, what a lost or won
 * match shows and records, and how victories turn into coins, packs and saved cards. Each test
 * calls Game.Start, and most then go through Brackets, which seeds UnityEngine.Random so the draws
 * behind brackets, scores and scorers repeat on every run. Assertions read scene state (bracket
 * parents, grids, textures, labels, which buttons are active) and the dialog text that Game.Play
 * returns.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BracketTests
{
    /// <summary>Starts the game on a seed with a squad from the pool, opens the simulator and builds both badge brackets.</summary>
    static Program Brackets(int seed)
    {
        Game.Start();
        // Seeded after Game.Start and before the generation calls, so the brackets and results
        // each test expects come out the same every run.
        UnityEngine.Random.InitState(seed);
        // The first eleven entries of allRoundData become the player's starting squad; the win
        // test later matches scorer names against it.
        FutSummaryManager.instance.startPlayers = PlayerGenerator.instance.allRoundData.Take(11).ToList();
        Game.Play("call UIManager.OpenSimulate", "call Program.GenerateTournamentComputer", "call Program.GenerateTournamentPlayer");
        return Program.instance;
    }

    /// <summary>
    /// Lists a round's pairings regardless of side: each match becomes smaller-larger, sorted, so a
    /// match 8 vs 1 reads 1-8 and a whole round compares as one string such as 1-8 2-7 3-6 4-5.
    /// </summary>
    static string Pairs(Round[] rounds, int round) => string.Join(" ", rounds.Single(r => r.round == round).Matches
        .Select(m => Math.Min(m.PlayerA, m.PlayerB) + "-" + Math.Max(m.PlayerA, m.PlayerB)).OrderBy(p => p));

    /// <summary>
    /// Child names in scene order with the (Clone) suffix of instantiated copies removed, e.g.
    /// children 1(Clone) and 8(Clone) read 1 8.
    /// </summary>
    static string Names(Transform grid) => string.Join(" ", grid.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));

    /// <summary>
    /// The player's own side carries an empty face URL, which the tests use to tell it from a
    /// computer club.
    /// </summary>
    static string Url(UITexture side) => side.GetComponent<PlayerClub>().playerFaceURL;

    [Fact]
    public void BadgeBracketsPairSeedsDrawEachClubOnceAndShowThePlayerInEveryRoundItReaches()
    {
        Program p = Brackets(35); // player 1, first in its list; its bracket's final goes to the player
        Game.Play("call UIManager.ActivateRounds", "call UIManager.ActivateRounds", "call UIManager.ActivateRounds");

        foreach (Round[] rounds in new[] { p.roundsComputer, p.roundsPlayer })
        {
            // Round numbers count down to the final: 2 holds the four opening matches, 1 the
            // semi-finals and 0 the final, with the same seeding in both brackets.
            Assert.Equal("1-8 2-7 3-6 4-5", Pairs(rounds, 2));
            Assert.Equal("1-4 2-3", Pairs(rounds, 1));
            Assert.Equal("1-2", Pairs(rounds, 0));
        }
        foreach (int i in new[] { 0, 9, 11, 4 }) Assert.Equal(4, p.parents[i].childCount);
        string[] urls = p.clubListComputer.Concat(p.clubListPlayer).Select(c => c.GetComponent<PlayerClub>().playerFaceURL).ToArray();
        // Sixteen clubs across both lists and the player's has no URL, so fifteen distinct .png
        // URLs means no computer club is drawn twice.
        Assert.Equal(15, urls.Where(u => u.EndsWith(".png")).Distinct().Count());
        Assert.Equal(p.PlayerID.ToString(), p.clubListPlayer.Single(c => c.GetComponent<PlayerClub>().playerFaceURL == "").name);
        foreach (int i in new[] { 11, 6, 7, 8 })
        {
            // In each later-round parent the player appears as the slot named 1 with an empty URL,
            // shown active with the circle texture.
            Transform slot = p.parents[i].Cast<Transform>().Single(t => t.name == "1" && t.GetComponent<PlayerClub>().playerFaceURL == "");
            Assert.True(slot.gameObject.activeSelf);
            Assert.Same(p.circle, slot.GetComponent<UITexture>().mainTexture);
        }
    }

    [Fact]
    public void ALostOpeningMatchGreysThePlayerShowsTheOpponentsScorersAndRewardsOneVictory()
    {
        Program p = Brackets(2); // player 7
        GameObject opening = p.clubListPlayer.Single(c => c.name == "7");
        Assert.NotSame(p.circle, opening.GetComponent<UITexture>().mainTexture);
        Game.Play("call Program.SetPlayer", "call MatchSimulator.SetVictories", "call UIManager.OpenMatchWindowd", "call MatchSimulator.GetMatch");
        Assert.Same(p.circle, opening.GetComponent<UITexture>().mainTexture);

        MatchSimulator ms = MatchSimulator.instance;
        // GetMatch settles the outcome before anything is played: one queued match, already lost,
        // counting one reward.
        Match match = Assert.Single(ms.data);
        Assert.Equal(1, ms.rewardCount);
        Assert.True(ms.lost);
        bool playerIsA = match.PlayerA == 7;
        UITexture player = playerIsA ? ms.PlayerA : ms.PlayerB, opponent = playerIsA ? ms.PlayerB : ms.PlayerA;
        int opponentId = playerIsA ? match.PlayerB : match.PlayerA;
        Assert.Equal("", Url(player));
        Assert.Same(p.circle, player.mainTexture);
        Assert.Equal(p.clubListPlayer.Single(c => c.name == opponentId.ToString()).GetComponent<PlayerClub>().playerFaceURL, Url(opponent));
        int scored = playerIsA ? ms.ScoreB : ms.ScoreA;
        Assert.Equal(0, playerIsA ? ms.ScoreA : ms.ScoreB);
        Assert.InRange(scored, 2, 4);

        Game.Play("call MatchSimulator.StartMatch", "wait 11", "call MatchSimulator.Lost");
        Assert.Equal("90'", ms.Timer.text);
        Assert.True(ms.FinishLabel.gameObject.activeSelf);
        Assert.Equal(0.45f, player.color.a, 3);
        Assert.Equal(1f, opponent.color.a, 3);
        // The opponent URL's file name is its club id, e.g. a URL ending in 123.png gives 123,
        // which picks that club's squad out of dataComputer.
        string club = System.IO.Path.GetFileNameWithoutExtension(Url(opponent));
        string[] squad = ClubConverter.instance.dataComputer.Where(d => d.Club_Id == club).Select(d => HelperUnityEngine.instance.CorrectLastName(d)).ToArray();
        // Scorer cards are the grid children whose names start with MatchPlayer, one per goal,
        // each labelled with a squad member's corrected last name.
        Transform[] cards = (playerIsA ? ms.GridPlayerB : ms.GridPlayerA).transform.Cast<Transform>().Where(t => t.name.StartsWith("MatchPlayer")).ToArray();
        Assert.Equal(scored, cards.Length);
        Assert.All(cards, c => Assert.Contains(c.GetChild(0).GetComponent<UILabel>().text, squad));
        Assert.True(p.continueButton.activeSelf);
        Assert.False(p.playMatchButton.activeSelf);

        // Five more ActivateRounds reveal the rest of the tournament, and OK closes the reward
        // dialog whose text Play returns.
        string said = Game.Play("call UIManager.ActivateRounds", "call UIManager.ActivateRounds", "call UIManager.ActivateRounds", "call UIManager.ActivateRounds",
            "call UIManager.ActivateRounds", "OK");
        foreach (int i in new[] { 1, 2, 3, 5, 6, 7, 8 }) Assert.All(p.parents[i].Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        Assert.Equal(ms.ScoreA + " - " + ms.ScoreB, UIManager.instance.FinalRoundStats.text);
        // One victory pays 2000 coins, the same amount the doubling test expects for a count of 1.
        Assert.Contains("awarded new packs and 2000 coins", said);
        Assert.Equal(2000, PlayerManager.instance.gold);
    }

    [Fact]
    public void AWinnerOfItsBracketPlaysTheFinalQueuedFromThePrizeSlotAndEarnsOneMoreReward()
    {
        Program p = Brackets(23); // player 2; its bracket's final goes to the player, who wins the grand final
        MatchSimulator ms = MatchSimulator.instance;
        Game.Play("call MatchSimulator.SetVictories", "call MatchSimulator.SetFinalists", "wait 2", "call UIManager.OpenMatchWindowd");
        // SetVictories and SetFinalists give the player four wins: three in its own bracket and
        // the grand final.
        Assert.Equal(4, ms.victories);
        Assert.Equal(new[] { "2-7", "2-3", "1-2" }, ms.data.Take(3).Select(m => Math.Min(m.PlayerA, m.PlayerB) + "-" + Math.Max(m.PlayerA, m.PlayerB)));
        // The fourth match pits player 2 against the computer finalist, whose id is the name of
        // the first child of parents[8].
        Assert.Equal(new[] { 2, int.Parse(p.parents[8].GetChild(0).name) }, new[] { ms.data[3].PlayerA, ms.data[3].PlayerB });

        string[] squad = FutSummaryManager.instance.startPlayers.Select(d => HelperUnityEngine.instance.CorrectLastName(d)).ToArray();
        for (int k = 0; k < 4; k++)
        {
            if (k == 3) p.parents[8].GetChild(0).GetComponent<UITexture>().mainTexture = new Texture2D(8, 8); // the computer finalist's badge, as its download gives
            Game.Play("call MatchSimulator.GetMatch", "call MatchSimulator.StartMatch", "wait 11", "call UIManager.ActivateRounds");
            bool playerIsA = Url(ms.PlayerA) == "";
            Assert.False(ms.lost);
            Assert.InRange(playerIsA ? ms.ScoreA : ms.ScoreB, 2, 4);
            Assert.Equal(0, playerIsA ? ms.ScoreB : ms.ScoreA);
            Transform[] cards = (playerIsA ? ms.GridPlayerA : ms.GridPlayerB).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith("MatchPlayer")).ToArray();
            Assert.Equal(playerIsA ? ms.ScoreA : ms.ScoreB, cards.Length);
            Assert.All(cards, c => Assert.Contains(c.GetChild(0).GetComponent<UILabel>().text, squad));
            // The continue button appears only after the fourth and last match.
            Assert.Equal(k == 3, p.continueButton.activeSelf);
        }
        Assert.Equal(4, ms.rewardCount);
        // Four victories pay 16000 coins, the value at index 4 of the doubling sequence checked in
        // RewardCoinsDoubleWithEachVictoryFromTwo.
        Assert.Contains("awarded new packs and 16000 coins", Game.Play("call UIManager.ActivateRounds", "OK", "wait 1"));
        Transform[] packs = PackManager.instance.pack_grid.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        Assert.Equal(3, packs.Length);
        Game.Play("click UIRoot/packsPage/pack_grid/" + packs[0].name, "wait 12", "click UIRoot/packsPage/best_player_pack(Clone)", "wait 1");
        Assert.Equal(9, SaveLoadCards.instance.cardToSave.Count);
    }

    [Fact]
    public void AFinalWhoseTeamsWereNotLoadedPaysFifteenThousandCoinsAndLeaves()
    {
        Brackets(35);
        string said = Game.Play("call MatchSimulator.SetVictories", "call MatchSimulator.SetFinalists", "wait 2", "call UIManager.OpenMatchWindowd",
            "call MatchSimulator.GetMatch", "call MatchSimulator.GetMatch", "call MatchSimulator.GetMatch", "call MatchSimulator.GetMatch", "OK");

        // GetMatch runs four times with no StartMatch in between, yet exactly one Error#301 dialog
        // line must appear.
        Assert.Single(said.Split('\n'), l => l.StartsWith("[dialog] Error#301"));
        Assert.Equal(15000, PlayerManager.instance.gold);
        Assert.False(MainMenyManager.instance.simulateTournament.activeSelf);
        Assert.True(MainMenyManager.instance.enterDraft.activeSelf);
        // Load re-reads the player's data, and the gold must still be 15000.
        PlayerManager.instance.Load();
        Assert.Equal(15000, PlayerManager.instance.gold);
    }

    [Fact]
    public void RewardCoinsDoubleWithEachVictoryFromTwo()
    {
        Game.Start();
        int[] counts = { 0, 1, 2, 3, 4, 5 };
        // Each count opens the reward dialog and then declines it with NO THANKS.
        string said = Game.Play(counts.SelectMany(n => new[] { "call UIManager.OpenRecivePacks " + n, "NO THANKS" }).ToArray());
        // The amount is the last word before " coins", e.g. "... and 4000 coins" gives 4000;
        // counts 0 and 1 both pay 2000, and each further victory doubles it.
        Assert.Equal(new[] { 2000, 2000, 4000, 8000, 16000, 32000 }, said.Split('\n').Where(l => l.StartsWith("[dialog] CONGRATULATIONS"))
            .Select(l => int.Parse(l.Split(" coins")[0].Split(' ').Last())));
        // Declining every dialog leaves gold at zero, so showing an amount does not pay it.
        Assert.Equal(0, PlayerManager.instance.gold);
    }

    [Fact]
    public void SimulatorFillsTheSeedGridsThenTheSemiFinalsThenTheFinal()
    {
        Game.Start();
        Simulator s = GameObject.Find("Simulator").GetComponent<Simulator>();
        Game.Play("call UIManager.OpenSimulate", "call Simulator.GenerateTournamentBottom", "call Simulator.GenerateTournamentTop");
        // Grids 0 to 3 hold the opening seeds: 1 8 4 5 and 2 7 3 6, the same in the bottom and top
        // halves.
        foreach (int i in new[] { 0, 2 }) Assert.Equal("1 8 4 5", Names(s.roundsPrefab[i]));
        foreach (int i in new[] { 1, 3 }) Assert.Equal("2 7 3 6", Names(s.roundsPrefab[i]));

        Game.Play("call Simulator.StartTournamentBottom", "call Simulator.StartTournamentTop");
        foreach (int i in new[] { 4, 6 }) Assert.Equal("1 4", Names(s.roundsPrefab[i]));
        foreach (int i in new[] { 5, 7 }) Assert.Equal("2 3", Names(s.roundsPrefab[i]));
        // After one start each, only the semi-final grids 4 to 7 are filled, and the final grids 8
        // and 9 are still empty.
        Assert.Equal(0, s.roundsPrefab[8].childCount + s.roundsPrefab[9].childCount);

        Game.Play("call Simulator.StartTournamentBottom", "call Simulator.StartTournamentTop", "call Simulator.StartTournamentBottom", "call Simulator.StartTournamentTop");
        foreach (int i in new[] { 8, 9 }) Assert.Equal("1 2", Names(s.roundsPrefab[i]));
        // A semi-final grid still holds both of its entries after the final is drawn.
        Assert.Equal(2, s.roundsPrefab[4].childCount);
    }
}
