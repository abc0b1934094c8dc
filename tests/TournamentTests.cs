/*
 * Plays whole tournaments. FinishDraft fills all 23 draft places and opens the simulator. The
 * overall rating decides each match against the clubs' ratings, and get_team_counter tracks the
 * round and selects the reward. The helpers read results off the UI: Badges and Sprites give the
 * club badges of a bracket round, Handlers the pack-opening method of each pack button, and
 * Scorers the names on a match's goal list. Tests that set the counter or round data directly
 * start later in the tournament.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    static readonly string[] Slots = { "GK", "LB", "LCB", "RCB", "RB", "LM", "LCM", "RCM", "RM", "LST", "RST" };
    /// <summary>
    /// Positions whose starters may appear on the player's goal list.
    /// </summary>
    static readonly string[] Scoring = { "ST", "LW", "RW", "CM", "LM", "RM" };

    /// <summary>Drafts formation 0 with the first offered card at each of the 23 places, finishes and opens the simulator.</summary>
    static void FinishDraft()
    {
        List<string> lines = new List<string> { "call MainMenyManager.EnterDraft", "wait 3", "call Manager.SetFormation 0" };
        // 11 formation slots, 7 subs and 5 reserves make 23 places.
        IEnumerable<string> places = Slots.Select(s => "UIRoot/enterDraft/4-4-2(Clone)/" + s)
            .Concat(Enumerable.Range(1, 7).Select(i => "UIRoot/enterDraft/sub_menu/subGrid(Clone)/slots/SUB" + i))
            .Concat(Enumerable.Range(1, 5).Select(i => "UIRoot/enterDraft/res_menu/resGrid(Clone)/slots/RES" + i));
        // Each place is opened, given 3 s for the offer modal, then filled with its first card.
        foreach (string place in places) lines.AddRange(new[] { "click " + place, "wait 3", "click UIRoot/enterDraft/modalPrefab/grid/Player(Clone)" });
        lines.AddRange(new[] { "call OptionsManager.Finish", "wait 4", "call UIManager.OpenSimulate" });
        Game.Play(lines.ToArray());
    }

    static List<string> Badges(UIGrid round) { return Sprites(round).Select(b => b.spriteName).ToList(); }

    static IEnumerable<UISprite> Sprites(UIGrid round)
    {
        // A round grid holds spots, each spot holds teams, and each team's first child carries the
        // badge sprite.
        return round.transform.Cast<Transform>().SelectMany(spot => spot.Cast<Transform>()).Select(team => team.GetChild(0).GetComponent<UISprite>());
    }

    static List<string> Handlers(UIGrid grid)
    {
        return grid.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<UIEventTrigger>().onClick[0].methodName).ToList();
    }

    static List<string> Scorers(UIGrid grid)
    {
        // Goal entries are the children named MatchPlayer...; their first child's label holds the
        // scorer's name.
        return grid.transform.Cast<Transform>().Where(c => c.name.StartsWith("MatchPlayer")).Select(c => c.GetChild(0).GetComponent<UILabel>().text).ToList();
    }

    [Fact]
    public void ATournamentRunsFromTheBracketsToTheRewardDialog()
    {
        string folder = Game.Start();
        FinishDraft();
        Assert.Equal(11, FutSummaryManager.instance.startPlayers.Count);
        ChemistryRatingManager.instance.overAllRating = 99;   // above every club of the pool: it wins each match
        Game.Play("call TournamentManager2.SetTournament");
        TournamentManager2 t = TournamentManager2.instance;

        // SetTournament counts one played draft.
        Assert.Equal(1, PlayerManager.instance.playedDrafts);
        // The first-round grids of both brackets give 16 distinct badges. "deverologo" is the
        // badge of the player's own side and appears once.
        List<string> clubs = Badges(t.LevelBottom[0]).Concat(Badges(t.LevelTop[0])).ToList();
        Assert.Equal(16, clubs.Distinct().Count());
        Assert.Single(clubs, "deverologo");
        // Names go through CorrectLastName, the same form the goal list shows.
        HashSet<string> scorers = new HashSet<string>(FutSummaryManager.instance.startPlayers
            .Where(p => Scoring.Contains(p.Club_Position)).Select(p => HelperUnityEngine.instance.CorrectLastName(p)));
        for (int match = 1; match <= 4; match++)
        {
            // GetTeam takes the next opponent and StartMatch plays it; 11 s is enough for the
            // timer to reach 90'.
            string shown = Game.Play("call UIManager.OpenMatchWindowd", "call TournamentManager2.GetTeam", "call TournamentManager2.StartMatch", "wait 11");
            Assert.DoesNotContain("[exception]", shown);
            // The player's side is home when its badge is in slot A.
            bool home = t.PlayerA.spriteName == "deverologo";
            Assert.Equal("90'", t.Timer.text);
            Assert.True(home ? t.ScoreA > t.ScoreB : t.ScoreB > t.ScoreA);
            Assert.Equal(t.ScoreA + "-" + t.ScoreB, t.ScoreALabel.text + "-" + t.ScoreBLabel.text);
            // The losing side's badge is faded to alpha 0.45.
            Assert.Equal(0.45f, (home ? t.PlayerB : t.PlayerA).color.a);
            List<string> mine = Scorers(home ? t.GridPlayerA : t.GridPlayerB);
            Assert.Equal(home ? t.ScoreA : t.ScoreB, mine.Count);
            Assert.All(mine, name => Assert.Contains(name, scorers));
            string opponent = (home ? t.PlayerB : t.PlayerA).spriteName;
            // An opponent's goals go only to players whose Club_Id equals that club's badge sprite
            // name.
            List<string> club = PlayerGenerator.instance.allRoundData.Where(p => p.Club_Id == opponent).Select(p => HelperUnityEngine.instance.CorrectLastName(p)).ToList();
            Assert.All(Scorers(home ? t.GridPlayerB : t.GridPlayerA), name => Assert.Contains(name, club));
            // The continue button appears only after the fourth match, the final.
            Assert.Equal(match == 4, t.button_continue.activeSelf);
            Game.Play("call UIManager.CloseMatchWindowd", "wait 1");
        }
        Assert.Equal(t.ScoreA + " - " + t.ScoreB, t.final_text.text);
        // After the final every bracket and final badge is back at full alpha.
        Assert.All(t.LevelBottom.Concat(t.LevelTop).SelectMany(Sprites).Concat(t.LevelD.transform.Cast<Transform>().Select(f => f.GetChild(0).GetComponent<UISprite>())), b => Assert.Equal(1f, b.alpha));

        // Four wins take the counter to 5, whose reward is 32000 coins and three premium gold
        // packs, as in CoinsAndPacksGrowWithTheVictories.
        string dialog = Game.Play("call TournamentManager2.ActivateRound", "OK", "wait 1");

        Assert.Contains("[dialog] CONGRATULATIONS: You have been awarded new packs and 32000 coins.", dialog);
        Assert.Equal(32000, PlayerManager.instance.gold);
        Assert.True(MainMenyManager.instance.packsPage.activeSelf);
        Assert.Equal(Enumerable.Repeat("OpenGoldPremiumPackRegular", 3), Handlers(PackManager.instance.pack_grid));
        // The coins and the played count are saved.
        Game.Start(folder);
        Assert.Equal(32000, PlayerManager.instance.gold);
        Assert.Equal(1, PlayerManager.instance.playedDrafts);
    }

    static void OpenAPack()
    {
        // Clicks the first active pack and waits 12 s for the opening to finish.
        string pack = PackManager.instance.pack_grid.transform.Cast<Transform>().First(p => p.gameObject.activeSelf).name;
        Game.Play("click UIRoot/packsPage/pack_grid/" + pack, "wait 12");
    }

    [Fact]
    public void ARewardPackOpensIntoTheCollectionAndTheThirdGoesBackToTheDraft()
    {
        string folder = Game.Start();
        PackManager packs = PackManager.instance;
        packs.GetPack_Shop("goldpack", "OpenGoldPackRegular");   // a shop pack opened first is not one of the three
        Game.Play("call MainMenyManager.OpenPacksPageFromShop");
        OpenAPack();
        Game.Play("click UIRoot/packsPage/best_player_pack(Clone)", "wait 1", "click UIRoot/packsPage/finishButton", "call MainMenyManager.ClosePacksShop");
        // Counter 1 selects the reward of 2000 coins and three silver packs.
        TournamentManager2.instance.get_team_counter = 1;
        Game.Play("call UIManager.OpenRecivePacks 1", "OK", "wait 1");

        for (int opened = 1; opened <= 3; opened++)
        {
            OpenAPack();
            Game.Play("click UIRoot/packsPage/best_player_pack(Clone)", "wait 1");

            List<Transform> cards = packs.player_grid.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
            // A pack shows 9 cards, sorted by rating from high to low.
            Assert.Equal(9, cards.Count);
            List<int> ratings = cards.Select(c => int.Parse(c.GetChild(1).GetComponent<UILabel>().text)).ToList();
            Assert.Equal(ratings.OrderByDescending(r => r), ratings);
            // The shop pack adds 9 cards and each reward pack 9 more; e.g. after the second reward
            // pack, 9 + 18 = 27.
            Assert.Equal(9 + 9 * opened, SaveLoadCards.instance.cardToSave.Count);
            Assert.True(packs.finishButton.activeSelf);
            Game.Play("click UIRoot/packsPage/finishButton");
            // Finishing a pack removes it from the grid.
            Assert.Equal(3 - opened, packs.pack_grid.transform.Cast<Transform>().Count(p => p.gameObject.activeSelf));
        }

        // After the third reward pack the game returns to the draft.
        Assert.False(MainMenyManager.instance.packsPage.activeSelf);
        Assert.True(MainMenyManager.instance.enterDraft.activeSelf);

        // A second reward in the same session also goes back to the draft after its third pack.
        Game.Play("call UIManager.OpenRecivePacks 1", "OK", "wait 1");
        for (int opened = 1; opened <= 3; opened++)
        {
            OpenAPack();
            Game.Play("click UIRoot/packsPage/best_player_pack(Clone)", "wait 1", "click UIRoot/packsPage/finishButton");
        }
        Assert.False(MainMenyManager.instance.packsPage.activeSelf);
        Game.Start(folder);
        // 63 = 9 from the shop pack + 27 from each of the two rewards, and all of them were saved.
        Assert.Equal(63, SaveLoadCards.instance.cardToSave.Count);
    }

    [Fact]
    public void GetFavoredDecidesEachBracketDrawnFromItsOwnHalfOfTheClubs()
    {
        // Rating 99 wins through the bracket and rating 1 loses its first match. 99 runs twice, so
        // two separate draws are checked.
        foreach (int rating in new[] { 99, 1, 99 })
        {
            Game.Start();
            ChemistryRatingManager.instance.overAllRating = rating;
            Game.Play("call TournamentManager2.SetTournament");
            TournamentManager2 t = TournamentManager2.instance;

            // Round 1 holds two entries. Rounds 2 and 4 hold two only when the player wins
            // through, and every non-empty round includes "Pelbenor AB", the id used for the
            // player's side.
            Assert.Equal(2, t.tournamentData_round_1.Count);
            Assert.Equal(rating == 99 ? 2 : 0, t.tournamentData_round_2.Count);
            Assert.Equal(rating == 99 ? 2 : 0, t.tournamentData_round_4.Count);
            Assert.All(new[] { t.tournamentData_round_1, t.tournamentData_round_2, t.tournamentData_round_3, t.tournamentData_round_4 },
                round => Assert.True(round.Count == 0 || round.Any(d => d.Id == "Pelbenor AB")));

            List<List<RoundData>> groups = TournamentManager2.Separat(PlayerGenerator.instance.allRoundData.ToList());
            // Separat groups the pool by club, with g[0].Club_Id naming each club. half is the
            // rounded-up middle; e.g. 33 groups give 17.
            int half = groups.Count - groups.Count / 2;
            foreach (UIGrid[] bracket in new[] { t.LevelBottom, t.LevelTop })
            {
                List<string> badges = Badges(bracket[0]);
                List<int> indexes = badges.Where(b => b != "deverologo").Select(b => groups.FindIndex(g => g[0].Club_Id == b)).ToList();
                // The bracket holding the player's badge draws clubs from indexes above half, and
                // the other bracket from below half.
                Assert.True(badges.Contains("deverologo") ? indexes.All(i => i > half) : indexes.All(i => i < half));
            }
        }
    }

    [Fact]
    public void TheFinalGoesToTheStrongerSideOnEitherSideAndAWonFinalCountsTwice()
    {
        // The player is tried home and away at 90 (wins) and 70 (loses) against a club rated 80.
        // Counter 3 means the final.
        foreach (bool home in new[] { true, false })
            foreach (int rating in new[] { 90, 70 })
            {
                Game.Start();
                TournamentManager2 t = TournamentManager2.instance;
                FutSummaryManager.instance.startPlayers.Add(PlayerGenerator.instance.allRoundData.First(p => p.Club_Position == "ST"));
                RoundData player = new RoundData { Id = "Pelbenor AB", Club_Id = "deverologo", Rating = rating };
                RoundData club = PlayerGenerator.instance.allRoundData.First(p => p.Rating == 80);
                t.tournamentData_round_4.AddRange(home ? new[] { player, club } : new[] { club, player });
                t.get_team_counter = 3;

                Game.Play("call UIManager.OpenMatchWindowd", "call TournamentManager2.GetTeam", "call TournamentManager2.StartMatch", "wait 11");

                // A won final adds two to the counter, 3 to 5, and a lost one adds one, 3 to 4.
                bool won = rating > 80;
                int mine = home ? t.ScoreA : t.ScoreB, theirs = home ? t.ScoreB : t.ScoreA;
                Assert.Equal(won, mine > theirs);
                Assert.Equal(won ? 5 : 4, t.get_team_counter);
                // When won equals home the faded badge is B: player home and winning, or away and
                // losing. Otherwise A is faded.
                Assert.Equal(0.45f, (won == home ? t.PlayerB : t.PlayerA).color.a);
                Assert.True(t.button_continue.activeSelf);
            }
    }

    [Fact]
    public void CoinsAndPacksGrowWithTheVictories()
    {
        const string S = "OpenSilverPackRegular", G = "OpenGoldPackRegular", P = "OpenGoldPremiumPackRegular";
        // Coins double with each counter step, 2000·2^(counter-1); e.g. counter 5 gives 32000. The
        // packs move from silver to premium.
        var rewards = new (int counter, int coins, string[] packs)[]
        {
            (1, 2000, new[] { S, S, S }), (2, 4000, new[] { S, S, S }), (3, 8000, new[] { G, G, S }),
            (4, 16000, new[] { G, G, P }), (5, 32000, new[] { P, P, P }),
        };
        foreach (var reward in rewards)
        {
            Game.Start();
            TournamentManager2.instance.get_team_counter = reward.counter;
            string dialog = Game.Play("call UIManager.OpenRecivePacks " + reward.counter, "OK", "wait 1");

            Assert.Contains("and " + reward.coins + " coins", dialog);
            Assert.Equal(reward.coins, PlayerManager.instance.gold);
            Assert.Equal(reward.packs, Handlers(PackManager.instance.pack_grid));
        }

        Game.Start();
        TournamentManager2.instance.get_team_counter = 1;
        // NO THANKS pays nothing, closes the simulator and returns to the draft instead of the
        // packs page.
        Game.Play("call UIManager.OpenSimulate", "call UIManager.OpenRecivePacks 1", "NO THANKS", "wait 1");
        Assert.Equal(0, PlayerManager.instance.gold);
        Assert.False(MainMenyManager.instance.simulateTournament.activeSelf);
        Assert.False(MainMenyManager.instance.packsPage.activeSelf);
        Assert.True(MainMenyManager.instance.enterDraft.activeSelf);
    }

    [Fact]
    public void AnIconPackWalksOutAndCardsAlreadyOwnedCountAsCopies()
    {
        Game.Start();
        // Every pool card is owned once beforehand, so each card a pack gives is a copy.
        SaveLoadCards.instance.cardToSave.AddRange(PlayerGenerator.instance.allRoundData.Select(c => new RoundData { Id = c.Id, Name = c.Name }));
        int owned = SaveLoadCards.instance.cardToSave.Count;
        PackManager packs = PackManager.instance;
        // A pack with the silverpack sprite that opens through OpenLegendRegular.
        packs.GetPack_Shop("silverpack", "OpenLegendRegular");
        Game.Play("call MainMenyManager.OpenPacksPageFromShop");
        OpenAPack();

        GameObject best = Launcher.Find("UIRoot/packsPage/best_player_pack(Clone)");
        // The best card uses CardManager's sprite for "Icon", and its sixth child is hidden.
        Assert.Equal(CardManager.instance.SpriteName("Icon"), best.GetComponent<UISprite>().spriteName);
        Assert.False(best.transform.GetChild(6).gameObject.activeSelf);
        // The left billboard ends at x = -178, checked to one decimal.
        Assert.Equal(-178f, packs.billboardLeft.transform.localPosition.x, 1);
        Assert.True(packs.fire_works.activeSelf);

        Game.Play("click UIRoot/packsPage/best_player_pack(Clone)", "wait 1");

        Assert.False(packs.fire_works.activeSelf);
        Assert.All(packs.player_grid.transform.Cast<Transform>(), card => Assert.False(card.GetChild(6).gameObject.activeSelf));
        List<RoundData> added = SaveLoadCards.instance.cardToSave.Skip(owned).ToList();
        Assert.Equal(9, added.Count);
        // Each added card has dups of at least 2, because every one was already owned.
        Assert.All(added, card => Assert.True(card.dups >= 2));
    }
}
