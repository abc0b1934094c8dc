/*
 * Simulates a two-bracket knockout of eight clubs per bracket and then plays the player's own
 * matches out on screen, one at a time. SetTournament fixes every result up front. CreateTeams
 * draws clubs from the loaded player records, and CreateMatchups and PlayRound advance the
 * favoured team each round. PrintBracket draws the bracket slots and records the player's match
 * for each round in the tournamentData_round_n lists. For each match, GetTeam must run before
 * StartMatch: it advances get_team_counter, which selects the round list, and it resets the scores
 * that the MatchTimer and MatchScorer coroutines then fill in and reveal. ActivateRound steps the
 * bracket display forward, shows the final score and finally opens reward packs, and an empty
 * round list is the shared signal that the player went out one round earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using UnityEngine;

public class TournamentManager2 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one that other scripts reach through this
    /// field.
    /// </summary>
    public static TournamentManager2 instance;

    /// <summary>
    /// One grid per bracket column for rounds 1 to 3, indexed by round minus one in PrintBracket.
    /// LevelBottom receives the bracket built first and LevelTop the second.
    /// </summary>
    public UIGrid[] LevelBottom;
    public UIGrid[] LevelTop;
    /// <summary>
    /// Parent grid for the two finalist slots. Its UIGrid is enabled only after both slots are
    /// added, so they are laid out together.
    /// </summary>
    public GameObject LevelD;
    /// <summary>
    /// Match slot prefab. Children 0 and 1 are the two team slots, each holding its club sprite as
    /// its own child 0, and the slot itself carries a UIGrid whose cell width PrintBracket adjusts.
    /// </summary>
    public GameObject match_spot;
    /// <summary>
    /// Finalist slot prefab; its child 0 is the club sprite, added hidden.
    /// </summary>
    public GameObject final_spot;

    public GameObject button_play;
    public GameObject button_continue;

    /// <summary>
    /// Counts the matches loaded by GetTeam, plus one when MatchTimer decides that the player won
    /// the final. ActivateRound uses it as the pack count, so three loaded matches give 3 packs and
    /// a won final gives 4 + 1 = 5.
    /// </summary>
    public int get_team_counter;

    /// <summary>
    /// Club sprites for the two sides of the current match. PlayerA shows entry 0 of the round list
    /// and PlayerB shows entry 1.
    /// </summary>
    public UISprite PlayerA;
    public UISprite PlayerB;

    /// <summary>
    /// Scorer-card grids for side A and side B. Each goal adds a card to the scoring side and an
    /// empty placeholder to the other side, so both grids grow by one row per goal.
    /// </summary>
    public UIGrid GridPlayerA;
    public UIGrid GridPlayerB;

    public UILabel Timer;
    public UILabel ScoreALabel;
    public UILabel ScoreBLabel;
    public UILabel FinishLabel;

    public UILabel final_text;

    /// <summary>
    /// Each list stays empty unless the player's club plays in that round; then it holds Team1 and
    /// Team2 of that match, in that order. A non-empty list for round n+1 therefore means the
    /// player won round n, and MatchTimer relies on this both to set the score and to decide when
    /// to show Continue.
    /// </summary>
    public List<RoundData> tournamentData_round_1 = new List<RoundData>();
    public List<RoundData> tournamentData_round_2 = new List<RoundData>();
    public List<RoundData> tournamentData_round_3 = new List<RoundData>();
    public List<RoundData> tournamentData_round_4 = new List<RoundData>();
    /// <summary>
    /// Starts at 1 and is raised before use in ActivateRound. The first call therefore handles 2,
    /// the third call handles 4 (the finalists), and the fifth call handles 6 (the packs).
    /// </summary>
    int round_counter = 1;

    /// <summary>
    /// Bracket slots in creation order: indices 0-7 for round 1, 8-11 for round 2, 12-13 for round
    /// 3 and 14 for the finalist slot, 15 in all. ActivateRound's index ranges depend on this
    /// order.
    /// </summary>
    private List<GameObject> teams_list_bottom = new List<GameObject>();
    private List<GameObject> teams_list_top = new List<GameObject>();

    public int ScoreA;
    public int ScoreB;

    /// <summary>
    /// In-game minutes shown by Timer. They advance 9 per real second, so ten seconds read as 90'.
    /// </summary>
    float displayTime;
    /// <summary>
    /// Real seconds elapsed in the current match. The MatchTimer loop stops once this passes 10.
    /// </summary>
    float MatchTime;
    /// <summary>
    /// Tint for the losing side's club sprite; ResetStats restores full white.
    /// </summary>
    Color looseColor = new Color(0.45f, 0.45f, 0.45f, 0.45f);
    /// <summary>
    /// Goals revealed so far. MatchScorer counts these up to ScoreA and ScoreB, and the labels show
    /// these counts, not the targets.
    /// </summary>
    int displayScoreA;
    int displayScoreB;

    /// <summary>
    /// Final scoreline as "A - B". Only the round 4 branch of MatchTimer sets it, and ActivateRound
    /// shows it when the player reached the final.
    /// </summary>
    public string final_score;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// This builds both brackets up front, so every result is decided before any match is shown.
    /// The player's club is placed in exactly one bracket. If playerBracket is 0 it goes in the top
    /// bracket, otherwise the bottom, at seed playerSeed (1 to 8, because the upper bound is
    /// exclusive).
    /// </summary>
    public void SetTournament()
    {
        // The draft counter is saved before any bracket is built.
        PlayerManager.instance.playedDrafts += 1;
        PlayerManager.instance.Save();
        int teamCount = 8;
        int round = 1;
        int round2 = 1;
        int playerBracket = UnityEngine.Random.Range(0, 2);
        int playerSeed = UnityEngine.Random.Range(1, 9);
        // Exactly one of the two CreateTeams calls gets a non-zero seed, so the player's club
        // enters one bracket. Because the two calls draw from disjoint halves of the club groups,
        // no drawn club appears in both brackets.
        List<Team> winners = CreateTeams(teamCount, playerBracket == 0 ? 0 : playerSeed);
        // Eight teams take three passes (8 to 4 to 2 to 1), with round going 1, 2, 3. These are
        // the only rounds PrintBracket draws.
        while (winners.Count > 1)
        {
            //Generera matchlistor rundor
            List<Matchup> matchups = CreateMatchups(winners);
            // The bracket is drawn before PlayRound replaces winners, so the slots show this
            // round's pairings rather than its results.
            PrintBracket(matchups, round++, LevelBottom, true);
            winners = PlayRound(matchups);
            //Generera och spela varje match
        }
        // The second bracket goes to LevelTop and restarts its own round count at 1.
        List<Team> winners2 = CreateTeams(teamCount, playerBracket == 0 ? playerSeed : 0);
        while (winners2.Count > 1)
        {
            //Generera matchlistor rundor
            List<Matchup> matchups = CreateMatchups(winners2);
            PrintBracket(matchups, round2++, LevelTop, false);
            winners2 = PlayRound(matchups);

            //Generera och spela varje match
        }

        // The finalist sprites start at alpha 0. ActivateRound's third call fades them in through
        // index 14 of each slot list.
        GameObject final_Spot = NGUITools.AddChild(LevelD, final_spot);
        final_Spot.name = winners.Single().Data.Club + " : " + winners.Single().Seed;
        final_Spot.transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
        final_Spot.transform.GetChild(0).GetComponent<UISprite>().spriteName = winners.Single().Data.Club_Id;
        NGUITools.SetActive(final_Spot, true);
        // This finalist slot becomes index 14 of teams_list_bottom, after the 14 bracket slots.
        teams_list_bottom.Add(final_Spot);

        GameObject final_Spot1 = NGUITools.AddChild(LevelD, final_spot);
        final_Spot1.name = winners2.Single().Data.Club + " : " + winners2.Single().Seed;
        final_Spot1.transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
        final_Spot1.transform.GetChild(0).GetComponent<UISprite>().spriteName = winners2.Single().Data.Club_Id;
        NGUITools.SetActive(final_Spot1, true);
        teams_list_top.Add(final_Spot1);

        // The final is recorded only when the player's club is one of the two winners. The bottom
        // winner is added first, so in the final it becomes PlayerA and the top winner becomes
        // PlayerB.
        if (winners.Single().Data.Id.Equals("Pelbenor AB"))
        {
            tournamentData_round_4.Add(winners.Single().Data);
            tournamentData_round_4.Add(winners2.Single().Data);
        }
        else if (winners2.Single().Data.Id.Equals("Pelbenor AB"))
        {
            tournamentData_round_4.Add(winners.Single().Data);
            tournamentData_round_4.Add(winners2.Single().Data);
        }

        LevelD.GetComponent<UIGrid>().enabled = true;

    }

    /// <summary>
    /// This builds totalTeams teams with seeds 1 to totalTeams. The seed equal to playerSeed gets
    /// the player's club, built from the current overall rating. Every other seed gets the first
    /// entry of a club group drawn by PickNumber. Only the first 700 records are read.
    /// </summary>
    static List<Team> CreateTeams(int totalTeams, int playerSeed = 0)
    {
        // Separat orders the groups by club name, so on the same records index i names the same
        // club in both calls, and the two halves chosen below never overlap.
        List<List<RoundData>> seperatedData = Separat(PlayerGenerator.instance.allRoundData.Take(700).ToList());
        // eligibleGroups is static and shared between calls; clearing it here drops any groups the
        // previous bracket left unused.
        eligibleGroups.Clear();
        System.Random rnd = new System.Random();

        // playerSeed 0 makes the first half of the club groups eligible, and any other value makes
        // the groups strictly after the midpoint eligible. The two brackets therefore draw from
        // separate halves. Each eligible group is shuffled, so its [0] is a random player.
        for (int i = 0; i < seperatedData.Count; i++)
        {
            if (playerSeed == 0)
            {
                // Worked example with 9 groups: 9 - 4 = 5, so this branch takes groups 0 to 4, the
                // other branch takes 6 to 8, and group 5 is in neither.
                if (i < seperatedData.Count - (seperatedData.Count / 2))
                {
                    eligibleGroups.Add(i);
                    seperatedData[i] = seperatedData[i]
                    .OrderBy<RoundData, int>(c => rnd.Next()).ToList();
                }
            }
            else
            {
                if (playerSeed > 0 && i > (seperatedData.Count - (seperatedData.Count / 2)))
                {
                    eligibleGroups.Add(i);
                    seperatedData[i] = seperatedData[i]
                    .OrderBy<RoundData, int>(c => rnd.Next()).ToList();

                }
            }
        }
        // The player's club is a synthetic record with only rating and identifying strings set.
        // Its Id is the value every other method compares against to find the player's side.
        RoundData player_data = new RoundData();
        player_data.Rating = ChemistryRatingManager.instance.overAllRating;
        player_data.Club = "Pelbenor AB";
        player_data.Club_Id = "deverologo";
        player_data.Id = "Pelbenor AB";
        // ToList draws seeds 1 to totalTeams in order. PickNumber is called only for non-player
        // seeds, and each call removes a group from the pool, so every drawn team is a different
        // shuffled group whose [0] is a random member.
        return Enumerable.Range(1, totalTeams).Select(x => new Team("Team " + x, x, playerSeed == x ? player_data : seperatedData[PickNumber()][0])).ToList();
    }


    public void ActivateRound()
    {
        // Each call moves one step: 2, 3 and 4 reveal the next column of both brackets, 5 writes
        // the final score, and 6 or more opens the packs.
        round_counter++;
        if (round_counter == 2)
        {
            // With 15 slots, the range from 8 to Count - 3 = 12 covers indices 8 to 11, which are
            // the four round 2 slots.
            for (int i = 8; i < teams_list_bottom.Count - 3; i++)
            {
                // Fades the club sprite, which PrintBracket left at alpha 0, to full alpha over
                // 0.3 seconds.
                TweenAlpha.Begin(teams_list_bottom[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
            for (int i = 8; i < teams_list_top.Count - 3; i++)
            {
                TweenAlpha.Begin(teams_list_top[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
        }
        else if (round_counter == 3)
        {
            // The range from 12 to Count - 1 = 14 covers indices 12 and 13, the round 3 slots.
            for (int i = 12; i < teams_list_bottom.Count - 1; i++)
            {
                TweenAlpha.Begin(teams_list_bottom[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
            for (int i = 12; i < teams_list_top.Count - 1; i++)
            {
                TweenAlpha.Begin(teams_list_top[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
        }
        else if (round_counter == 4)
        {
            // The range from 14 to the end covers only the finalist slot.
            for (int i = 14; i < teams_list_bottom.Count; i++)
            {
                TweenAlpha.Begin(teams_list_bottom[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
            for (int i = 14; i < teams_list_top.Count; i++)
            {
                TweenAlpha.Begin(teams_list_top[i].transform.GetChild(0).gameObject, .3f, 1, 0);
            }
        }
        else if (round_counter == 5)
        {
            // When the player did not reach the final, a scoreline is made up. A score_order of 0
            // (one chance in three) puts 0 or 1 goals first and 3 or 4 second; otherwise the order
            // is reversed, because int Range excludes its upper bound.
            int score_order = UnityEngine.Random.Range(0, 3);
            if (tournamentData_round_4.Count == 0)
            {
                if (score_order == 0)
                {
                    final_text.text = UnityEngine.Random.Range(0, 2) + " - " + UnityEngine.Random.Range(3, 5);
                }
                else
                {
                    final_text.text = UnityEngine.Random.Range(3, 5) + " - " + UnityEngine.Random.Range(0, 2);
                }
            }
            else
            {
                // Otherwise, the score MatchTimer fixed for the player's final is shown.
                final_text.text = final_score;
            }
        }
        else if (round_counter >= 6)
        {
            // The pack count is get_team_counter capped at 5: a lost final gives 4, and a won
            // final gives 5.
            int pack_count = get_team_counter;
            if (pack_count > 5)
            {
                pack_count = 5;
            }
            UIManager.instance.OpenRecivePacks(pack_count);
        }

    }

    public void GetTeam()
    {
        // The counter is raised first, so the nth call shows the match stored in
        // tournamentData_round_n.
        get_team_counter++;
        ResetStats();
        // Scorer cards and placeholders from the previous match are hidden and moved out of the
        // two grids, so the grids lay out only the new match's goals.
        for (int i = 0; i < goalMakersList.Count; i++)
        {
            goalMakersList[i].SetActive(false);
            goalMakersList[i].transform.parent = Manager.instance.UIRoot.transform;
        }
        if (get_team_counter == 1)
        {
            // Entries 0 and 1 were recorded by PrintBracket as Team1 and Team2 of the player's
            // match.
            PlayerA.spriteName = tournamentData_round_1[0].Club_Id;
            PlayerB.spriteName = tournamentData_round_1[1].Club_Id;
        }
        else if (get_team_counter == 2)
        {
            PlayerA.spriteName = tournamentData_round_2[0].Club_Id;
            PlayerB.spriteName = tournamentData_round_2[1].Club_Id;

        }
        else if (get_team_counter == 3)
        {
            PlayerA.spriteName = tournamentData_round_3[0].Club_Id;
            PlayerB.spriteName = tournamentData_round_3[1].Club_Id;

        }
        else if (get_team_counter == 4)
        {
            PlayerA.spriteName = tournamentData_round_4[0].Club_Id;
            PlayerB.spriteName = tournamentData_round_4[1].Club_Id;
        }
    }

    private List<GameObject> goalMakersList = new List<GameObject>();

    public void StartMatch()
    {
        // MatchTimer must start first. It sets ScoreA/ScoreB before its first yield, and
        // MatchScorer reads them straight away in the same frame to decide how many goals to show.
        // Both get the round read before MatchTimer raises get_team_counter after a won final.
        int round = get_team_counter;
        StartCoroutine(MatchTimer(round));
        StartCoroutine(MatchScorer(round));
        UIManager.instance.startMatchLabel.gameObject.SetActive(false);

    }

    IEnumerator MatchTimer(int round)
    {
        // For rounds 1 to 3 the winner comes from the bracket, not from the ratings. An empty
        // next-round list means the player lost, and the player's side then gets the lower score.
        // The rating difference (entry 0 minus entry 1) only chooses the margin.
        if (round == 1)
        {
            if (tournamentData_round_2.Count == 0)
            {
                if (tournamentData_round_1[0].Id.Equals("Pelbenor AB"))
                {
                    // Worked example: the player at entry 0, rated 80 against 72 (difference 8),
                    // who lost shows 0-4 or 1-4, because Range(0, 2) gives 0 or 1 and Range(4, 5)
                    // gives only 4. With a difference of 6 or less the score is fixed at 1-3.
                    if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating >= 7)
                    {
                        ScoreA = UnityEngine.Random.Range(0, 2);
                        ScoreB = UnityEngine.Random.Range(4, 5);
                    }
                    else if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating <= 6)
                    {
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        ScoreB = UnityEngine.Random.Range(3, 4);
                    }
                }
                else
                {
                    // The player is entry 1 here, so side B is the player's. Range(0, 1) can only
                    // return 0, so the player scores nothing.
                    if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating >= 7)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(3, 6);
                    }
                    else if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating <= 6)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(2, 3);
                    }
                }
                Debug.Log("Lost");
            }
            else
            {
                // The player advanced, so the player's side gets the higher score. With a
                // difference of 6 or less, Range(3, 4) and Range(1, 2) fix the result at 3-1.
                if (tournamentData_round_1[0].Id.Equals("Pelbenor AB"))
                {
                    if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating >= 7)
                    {
                        ScoreA = UnityEngine.Random.Range(4, 5);
                        ScoreB = UnityEngine.Random.Range(0, 2);
                    }
                    else if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating <= 6)
                    {
                        ScoreA = UnityEngine.Random.Range(3, 4);
                        ScoreB = UnityEngine.Random.Range(1, 2);
                    }
                }
                else
                {
                    // Player at entry 1 winning: a difference of 7 or more gives 0-5, otherwise
                    // 0-2.
                    if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating >= 7)
                    {
                        ScoreB = UnityEngine.Random.Range(5, 6);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                    }
                    else if (tournamentData_round_1[0].Rating - tournamentData_round_1[1].Rating <= 6)
                    {
                        ScoreB = UnityEngine.Random.Range(2, 3);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                    }

                }
            }

        }
        else if (round == 2)
        {
            // Same scheme as round 1, with the round 3 list deciding whether the player won round
            // 2.
            if (tournamentData_round_3.Count == 0)
            {
                if (tournamentData_round_2[0].Id.Equals("Pelbenor AB"))
                {
                    if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating >= 7)
                    {
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        ScoreB = UnityEngine.Random.Range(4, 5);
                    }
                    else if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating <= 6)
                    {
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        ScoreB = UnityEngine.Random.Range(3, 4);
                    }
                }
                else
                {
                    if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating >= 7)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(3, 6);
                    }
                    else if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating <= 6)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(2, 3);
                    }
                }
                Debug.Log("Lost");
            }
            else
            {
                if (tournamentData_round_2[0].Id.Equals("Pelbenor AB"))
                {
                    if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating >= 7)
                    {
                        ScoreA = UnityEngine.Random.Range(4, 5);
                        ScoreB = UnityEngine.Random.Range(0, 2);
                    }
                    else if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating <= 6)
                    {
                        ScoreA = UnityEngine.Random.Range(2, 3);
                        ScoreB = UnityEngine.Random.Range(0, 1);
                    }
                }
                else
                {
                    if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating >= 7)
                    {
                        ScoreB = UnityEngine.Random.Range(5, 6);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                    }
                    else if (tournamentData_round_2[0].Rating - tournamentData_round_2[1].Rating <= 6)
                    {
                        ScoreB = UnityEngine.Random.Range(3, 4);
                        ScoreA = UnityEngine.Random.Range(1, 2);
                    }

                }
            }

        }
        else if (round == 3)
        {
            // Round 3 uses the final's list to decide the outcome and a lower margin threshold: 5
            // instead of 7.
            if (tournamentData_round_4.Count == 0)
            {
                if (tournamentData_round_3[0].Id.Equals("Pelbenor AB"))
                {
                    if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating >= 5)
                    {
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        ScoreB = UnityEngine.Random.Range(4, 5);
                    }
                    else if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating <= 4)
                    {
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        ScoreB = UnityEngine.Random.Range(3, 4);
                    }
                }
                else
                {
                    if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating >= 5)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(3, 6);
                    }
                    else if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating <= 4)
                    {
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        ScoreA = UnityEngine.Random.Range(2, 3);
                    }
                }
                Debug.Log("Lost");
            }
            else
            {
                if (tournamentData_round_3[0].Id.Equals("Pelbenor AB"))
                {
                    if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating >= 5)
                    {
                        ScoreA = UnityEngine.Random.Range(4, 5);
                        ScoreB = UnityEngine.Random.Range(0, 2);
                    }
                    else if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating <= 4)
                    {
                        ScoreA = UnityEngine.Random.Range(3, 4);
                        ScoreB = UnityEngine.Random.Range(1, 2);
                    }
                }
                else
                {
                    if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating >= 5)
                    {
                        ScoreB = UnityEngine.Random.Range(5, 6);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                    }
                    else if (tournamentData_round_3[0].Rating - tournamentData_round_3[1].Rating <= 4)
                    {
                        ScoreB = UnityEngine.Random.Range(2, 3);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                    }

                }
            }

        }
        else if (round == 4)
        {
            // The final has no later round to consult, so the winner is decided here by rating.
            // get_team_counter is raised only on the branches where the player's side wins.
            if (tournamentData_round_4[0].Id.Equals("Pelbenor AB"))
            {
                // Player at entry 0 and rated higher: 4-1 when ahead by 4 or more, otherwise 2-0.
                if (tournamentData_round_4[0].Rating > tournamentData_round_4[1].Rating)
                {
                    if (tournamentData_round_4[0].Rating - tournamentData_round_4[1].Rating >= 4)
                    {
                        ScoreA = UnityEngine.Random.Range(4, 5);
                        ScoreB = UnityEngine.Random.Range(1, 2);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                        get_team_counter += 1;
                    }
                    else
                    {
                        ScoreA = UnityEngine.Random.Range(2, 3);
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                        get_team_counter += 1;
                    }
                }
                else if (tournamentData_round_4[0].Rating < tournamentData_round_4[1].Rating)
                {
                    // Player rated lower: side B wins 1-4 or 0-2 and the counter stays, so this
                    // result yields one fewer pack.
                    if (tournamentData_round_4[1].Rating - tournamentData_round_4[0].Rating >= 4)
                    {
                        ScoreB = UnityEngine.Random.Range(4, 5);
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                    }
                    else
                    {
                        ScoreB = UnityEngine.Random.Range(2, 3);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                    }
                }
                else if (tournamentData_round_4[0].Rating == tournamentData_round_4[1].Rating)
                {
                    // A tie goes to the player at entry 0, 3-1, and raises the counter.
                    ScoreA = UnityEngine.Random.Range(3, 4);
                    ScoreB = UnityEngine.Random.Range(1, 2);
                    final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                    get_team_counter += 1;
                }
            }
            else
            {
                // Player at entry 1: side B wins when rated higher, 1-3 or 0-2, and the counter is
                // raised.
                if (tournamentData_round_4[0].Rating < tournamentData_round_4[1].Rating)
                {
                    if (tournamentData_round_4[1].Rating - tournamentData_round_4[0].Rating >= 4)
                    {
                        ScoreB = UnityEngine.Random.Range(3, 4);
                        ScoreA = UnityEngine.Random.Range(1, 2);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                        get_team_counter += 1;
                    }
                    else
                    {
                        ScoreB = UnityEngine.Random.Range(2, 3);
                        ScoreA = UnityEngine.Random.Range(0, 1);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                        get_team_counter += 1;
                    }
                }
                else if (tournamentData_round_4[0].Rating > tournamentData_round_4[1].Rating)
                {
                    // Entry 0 rated higher beats the player 4-1 or 2-0 without raising the
                    // counter.
                    if (tournamentData_round_4[0].Rating - tournamentData_round_4[1].Rating >= 4)
                    {
                        ScoreA = UnityEngine.Random.Range(4, 5);
                        ScoreB = UnityEngine.Random.Range(1, 2);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                    }
                    else
                    {
                        ScoreA = UnityEngine.Random.Range(2, 3);
                        ScoreB = UnityEngine.Random.Range(0, 1);
                        final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                    }

                }
                else if (tournamentData_round_4[0].Rating == tournamentData_round_4[1].Rating)
                {
                    // On a tie, the player at entry 1 loses. Range(1, 1) returns its single bound,
                    // 1, so the score is 2-1.
                    ScoreA = UnityEngine.Random.Range(2, 3);
                    ScoreB = UnityEngine.Random.Range(1, 1);
                    final_score = ScoreA.ToString() + " - " + ScoreB.ToString();
                }
            }
        }

        // Runs once per frame. The finish block runs on the frame MatchTime reaches 10, and the
        // loop stops once MatchTime passes 10.
        while (MatchTime <= 10)
        {
            MatchTime += Time.deltaTime;
            // 18 * deltaTime / 2 is 9 in-game minutes per real second, so after 10 seconds the
            // timer reads 90'.
            displayTime += (18 * Time.deltaTime / 2);
            Timer.text = "" + Mathf.RoundToInt(displayTime) + "'";
            if (MatchTime >= 10)
            {
                FinishLabel.gameObject.SetActive(true);
                // The side to grey is chosen by comparing ratings, with a tie greying side B; the
                // scoreline is not consulted.
                if (round == 1)
                {
                    if (tournamentData_round_1[0].Rating > tournamentData_round_1[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    else if (tournamentData_round_1[0].Rating < tournamentData_round_1[1].Rating)
                    {
                        PlayerA.color = looseColor;
                    }
                    else if (tournamentData_round_1[0].Rating == tournamentData_round_1[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    // An empty next-round list means the player is out, so Continue replaces Play.
                    if (tournamentData_round_2.Count == 0)
                    {
                        button_continue.SetActive(true);
                        button_play.gameObject.SetActive(false);
                        Debug.Log("Lost");
                    }

                }
                else if (round == 2)
                {
                    if (tournamentData_round_2[0].Rating > tournamentData_round_2[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    else if (tournamentData_round_2[0].Rating < tournamentData_round_2[1].Rating)
                    {
                        PlayerA.color = looseColor;
                    }
                    else if (tournamentData_round_2[0].Rating == tournamentData_round_2[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    if (tournamentData_round_3.Count == 0)
                    {
                        button_continue.SetActive(true);
                        button_play.gameObject.SetActive(false);
                        Debug.Log("Lost");
                    }

                }
                else if (round == 3)
                {
                    if (tournamentData_round_3[0].Rating > tournamentData_round_3[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    else if (tournamentData_round_3[0].Rating < tournamentData_round_3[1].Rating)
                    {
                        PlayerA.color = looseColor;
                    }
                    else if (tournamentData_round_3[0].Rating == tournamentData_round_3[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    if (tournamentData_round_4.Count == 0)
                    {
                        button_continue.SetActive(true);
                        button_play.gameObject.SetActive(false);
                        Debug.Log("Lost");
                    }
                }
                else if (round == 4)
                {
                    if (tournamentData_round_4[0].Rating > tournamentData_round_4[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    else if (tournamentData_round_4[0].Rating < tournamentData_round_4[1].Rating)
                    {
                        PlayerA.color = looseColor;
                    }
                    else if (tournamentData_round_4[0].Rating == tournamentData_round_4[1].Rating)
                    {
                        PlayerB.color = looseColor;
                    }
                    // After the final, Continue is shown whatever the result.
                    button_continue.SetActive(true);
                    button_play.gameObject.SetActive(false);
                }
            }
            yield return null;

        }
    }

    IEnumerator MatchScorer(int round)
    {
        // Passes the first entry whose Id is not the player's to ClubConverter before any scorer
        // is drawn; the opponent's scorers are later read from its dataComputer array.
        if (round == 1)
        {
            if (!tournamentData_round_1[0].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_1[0].Club_Id);
            }
            else if (!tournamentData_round_1[1].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_1[1].Club_Id);
            }
        }
        else if (round == 2)
        {
            if (!tournamentData_round_2[0].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_2[0].Club_Id);
            }
            else if (!tournamentData_round_2[1].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_2[1].Club_Id);
            }
        }
        else if (round == 3)
        {
            if (!tournamentData_round_3[0].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_3[0].Club_Id);
            }
            else if (!tournamentData_round_3[1].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_3[1].Club_Id);
            }
        }
        else if (round == 4)
        {
            if (!tournamentData_round_4[0].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_4[0].Club_Id);
            }
            else if (!tournamentData_round_4[1].Id.Equals("Pelbenor AB"))
            {
                ClubConverter.instance.GetTeam(tournamentData_round_4[1].Club_Id);
            }
        }
        // All of side A's goals are revealed before any of side B's, each after a random wait,
        // until the revealed count reaches the target MatchTimer set.
        while (displayScoreA < ScoreA)
        {
            // Float Range includes both ends, giving 0.5 to 2 seconds between side A goals.
            yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 2));
            RoundData data = new RoundData();
            // If side A shows the player's logo sprite, the scorer is a random starting player in
            // an attacking or midfield position. Otherwise the scorer is a random record from the
            // opponent's loaded squad.
            if (PlayerA.spriteName.Equals("deverologo"))
            {
                List<RoundData> data_list = FutSummaryManager.instance.startPlayers.Where(c => c.Club_Position.Equals("ST") || c.Club_Position.Equals("LW") || c.Club_Position.Equals("RW") || c.Club_Position.Equals("CM") || c.Club_Position.Equals("LM") || c.Club_Position.Equals("RM")).ToList();
                data = data_list[UnityEngine.Random.Range(0, data_list.Count)]; ;

            }
            else
            {
                // Any exception from this lookup leaves data as the blank RoundData created above,
                // and the card is still built.
                try
                {
                    data = ClubConverter.instance.dataComputer[UnityEngine.Random.Range(0, ClubConverter.instance.dataComputer.Length)];
                }
                catch { }
            }

            // An empty object is cloned into the opposite grid so that both grids keep one row per
            // goal; the template itself is destroyed.
            GameObject template = new GameObject("New");
            GameObject placeholder = Instantiate(template, transform.position, Quaternion.identity);
            Destroy(template);
            placeholder.transform.parent = GridPlayerB.transform;
            // Card children by index: 0 is the name, 1 the rating, 2 the position, 3 the image
            // loaded by player Id, 4 the nationality sprite, 5 the club image and 6 the goal line.
            GameObject scorerCard = Instantiate(Resources.Load("Players/MatchPlayerL"), transform.position, Quaternion.identity) as GameObject;
            scorerCard.transform.parent = GridPlayerA.transform;
            scorerCard.transform.localScale = Vector3.one;
            // The minute is displayTime at the moment the goal is revealed, rounded to whole
            // minutes.
            scorerCard.transform.GetChild(6).GetComponent<UILabel>().text = displayTime.ToString("f0") + "' " + HelperUnityEngine.instance.CorrectLastName(data);
            scorerCard.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data.Card_Type);
            scorerCard.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data);
            scorerCard.transform.GetChild(1).GetComponent<UILabel>().text = "" + data.Rating;
            scorerCard.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data.Club_Position);
            // The name label is tinted by card type. The rating and position labels get a separate
            // tint below, which covers OTW, SBC and Scream only.
            if (data.Card_Type == "Gold Inform" || data.Card_Type == "OTW")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (data.Card_Type == "Hero")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
            }
            else if (data.Card_Type == "SBC")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (data.Card_Type == "Scream")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            }
            else
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            if (data.Card_Type == "OTW")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (data.Card_Type == "SBC")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (data.Card_Type == "Scream")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            }
            else
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            // The image downloads run as separate coroutines on this component and are not awaited
            // before the next goal.
            StartCoroutine(scorerCard.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data.Id));
            StartCoroutine(scorerCard.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data.Club_Id));
            scorerCard.transform.GetChild(4).GetComponent<UISprite>().spriteName = data.Nationality;
            // Both grids are re-enabled so that they lay out the new card and the placeholder.
            GridPlayerB.enabled = true;
            GridPlayerA.enabled = true;
            // The revealed count rises before UpdateScore, so the label matches the cards on
            // screen.
            displayScoreA++;
            // Both objects are kept so that GetTeam can hide them before the next match.
            goalMakersList.Add(scorerCard);
            goalMakersList.Add(placeholder);
            UpdateScore();
        }
        // Side B mirrors side A, with shorter waits (0.3 to 1.5 seconds), the right-hand card
        // prefab, and the minute printed after the name.
        while (displayScoreB < ScoreB)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(.3f, 1.5f));
            RoundData data = new RoundData();
            if (PlayerB.spriteName.Equals("deverologo"))
            {
                List<RoundData> data_list = FutSummaryManager.instance.startPlayers.Where(c => c.Club_Position.Equals("ST") || c.Club_Position.Equals("LW") || c.Club_Position.Equals("RW") || c.Club_Position.Equals("CM") || c.Club_Position.Equals("LM") || c.Club_Position.Equals("RM")).ToList();
                data = data_list[UnityEngine.Random.Range(0, data_list.Count)]; ;

            }
            else
            {
                try
                {
                    data = ClubConverter.instance.dataComputer[UnityEngine.Random.Range(0, ClubConverter.instance.dataComputer.Length)];
                }
                catch { }
            }
            GameObject template = new GameObject("nEw");
            GameObject placeholder = Instantiate(template, transform.position, Quaternion.identity);
            Destroy(template);
            placeholder.transform.parent = GridPlayerA.transform;
            GameObject scorerCard = Instantiate(Resources.Load("Players/MatchPlayerR"), transform.position, Quaternion.identity) as GameObject;
            scorerCard.transform.parent = GridPlayerB.transform;
            scorerCard.transform.localScale = Vector3.one;
            scorerCard.transform.GetChild(6).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data) + " " + displayTime.ToString("f0") + "'";
            scorerCard.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data.Card_Type);
            scorerCard.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data);
            scorerCard.transform.GetChild(1).GetComponent<UILabel>().text = "" + data.Rating;
            scorerCard.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data.Club_Position);
            if (data.Card_Type == "Gold Inform" || data.Card_Type == "OTW")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (data.Card_Type == "Hero")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
            }
            else if (data.Card_Type == "SBC")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (data.Card_Type == "Scream")
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            }
            else
            {
                scorerCard.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            if (data.Card_Type == "OTW")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (data.Card_Type == "SBC")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (data.Card_Type == "Scream")
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            }
            else
            {
                scorerCard.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                scorerCard.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }
            StartCoroutine(scorerCard.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data.Id));
            StartCoroutine(scorerCard.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data.Club_Id));
            scorerCard.transform.GetChild(4).GetComponent<UISprite>().spriteName = data.Nationality;

            GridPlayerB.enabled = true;
            GridPlayerA.enabled = true;
            displayScoreB++;
            goalMakersList.Add(scorerCard);
            goalMakersList.Add(placeholder);
            UpdateScore();
        }
    }




    /// <summary>
    /// Groups records by Club, orders the groups by club name and returns one list per club. The
    /// sort makes group indices repeatable across calls on the same records.
    /// </summary>
    public static List<List<RoundData>> Separat(List<RoundData> source)
    {
        return source
        .GroupBy(s => s.Club)
        .OrderBy(g => g.Key)
        .Select(g => g.ToList())
        .ToList();

    }

    static List<Matchup> CreateMatchups(List<Team> teams)
    {
        List<Matchup> matchups = new List<Matchup>();
        // Pairs first with last, working inward: with 8 teams that gives (1,8), (2,7), (3,6) and
        // (4,5). The winners list keeps this order, so round 2 pairs the 1-8 winner with the 4-5
        // winner. An odd count leaves the middle team without a match.
        for (int i = 0; i < teams.Count / 2; i++)
        {
            matchups.Add(new Matchup(teams[i], teams[teams.Count - (i + 1)]));
        }
        return matchups;
    }

    /// <summary>
    /// Draws one bracket column into parent[round - 1]. Slots are created in order of the favoured
    /// team's rating, lowest first, so screen order can differ from pairing order. Each slot's
    /// child 0 is still Team1 and child 1 is Team2.
    /// </summary>
    void PrintBracket(List<Matchup> Matchups, int round, UIGrid[] parent, bool bottom)
    {
        foreach (Matchup matchup in Matchups.OrderBy(x => x.GetFavored().Data.Rating))
        {
            if (round == 1)
            {
                // Round 1 sprites stay visible; rounds 2 and 3 start at alpha 0 until
                // ActivateRound fades them in.
                GameObject match_Spot = NGUITools.AddChild(parent[0].gameObject, match_spot);
                match_Spot.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team1.Data.Club_Id;
                match_Spot.transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team2.Data.Club_Id;
                NGUITools.SetActive(match_Spot, true);


                // Only the player's match is recorded, with Team1 first, so PlayerA later shows
                // Team1.
                if (matchup.Team1.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_1.Add(matchup.Team1.Data);
                    tournamentData_round_1.Add(matchup.Team2.Data);
                }
                else if (matchup.Team2.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_1.Add(matchup.Team1.Data);
                    tournamentData_round_1.Add(matchup.Team2.Data);
                }
                // The order of slots in these lists fixes the index ranges that ActivateRound
                // reveals.
                if (bottom)
                {
                    teams_list_bottom.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_bottom.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                else
                {
                    teams_list_top.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_top.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                parent[0].GetComponent<UIGrid>().enabled = true;
            }
            else if (round == 2)
            {
                GameObject match_Spot = NGUITools.AddChild(parent[1].gameObject, match_spot);
                match_Spot.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
                match_Spot.transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
                match_Spot.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team1.Data.Club_Id;
                match_Spot.transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team2.Data.Club_Id;
                NGUITools.SetActive(match_Spot, true);

                if (matchup.Team1.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_2.Add(matchup.Team1.Data);
                    tournamentData_round_2.Add(matchup.Team2.Data);
                }
                else if (matchup.Team2.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_2.Add(matchup.Team1.Data);
                    tournamentData_round_2.Add(matchup.Team2.Data);
                }

                if (bottom)
                {
                    teams_list_bottom.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_bottom.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                else
                {
                    teams_list_top.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_top.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                // The round 2 column spaces its matches 200 apart, with the two team slots 100
                // apart inside each match.
                parent[1].GetComponent<UIGrid>().cellWidth = 200;
                match_Spot.transform.GetComponent<UIGrid>().cellWidth = 100;
                match_Spot.transform.GetComponent<UIGrid>().enabled = true;
                parent[1].GetComponent<UIGrid>().enabled = true;
            }
            else if (round == 3)
            {
                GameObject match_Spot = NGUITools.AddChild(parent[2].gameObject, match_spot);
                match_Spot.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
                match_Spot.transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>().alpha = 0;
                match_Spot.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team1.Data.Club_Id;
                match_Spot.transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>().spriteName = matchup.Team2.Data.Club_Id;
                NGUITools.SetActive(match_Spot, true);


                if (matchup.Team1.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_3.Add(matchup.Team1.Data);
                    tournamentData_round_3.Add(matchup.Team2.Data);
                }
                else if (matchup.Team2.Data.Id.Equals("Pelbenor AB"))
                {
                    tournamentData_round_3.Add(matchup.Team1.Data);
                    tournamentData_round_3.Add(matchup.Team2.Data);
                }

                if (bottom)
                {
                    teams_list_bottom.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_bottom.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                else
                {
                    teams_list_top.Add(match_Spot.transform.GetChild(0).gameObject);
                    teams_list_top.Add(match_Spot.transform.GetChild(1).gameObject);
                }
                // Round 3 spaces the two team slots of its single match 200 apart.
                parent[2].GetComponent<UIGrid>().cellWidth = 200;
                match_Spot.transform.GetComponent<UIGrid>().cellWidth = 200;
                match_Spot.transform.GetComponent<UIGrid>().enabled = true;
                parent[2].GetComponent<UIGrid>().enabled = true;
            }

        }

    }


    /// <summary>
    /// Advances whatever Matchup.GetFavored returns for each match, in matchup order. No match is
    /// played out, so every bracket result is fixed here.
    /// </summary>
    static List<Team> PlayRound(List<Matchup> matchups)
    {
        return matchups.Select(x => x.GetFavored()).ToList();
    }

    /// <summary>
    /// The eligible club groups of the bracket being built; CreateTeams refills it for each bracket.
    /// </summary>
    private static List<int> eligibleGroups = new List<int>();
    /// <summary>
    /// Draws a random index from the pool and removes it, so within one bracket no club group is
    /// used twice. Returns -1 when the pool is empty.
    /// </summary>
    private static int PickNumber()
    {
        if (eligibleGroups.Count <= 0)
            return -1;

        int index = UnityEngine.Random.Range(0, eligibleGroups.Count);
        int number = eligibleGroups[index];
        eligibleGroups.RemoveAt(index);

        return number;
    }

    void UpdateScore()
    {
        // The labels show the revealed counts, so they climb as cards appear rather than jumping
        // to the final score.
        ScoreALabel.text = "" + displayScoreA;
        ScoreBLabel.text = "" + displayScoreB;
    }

    void ResetStats()
    {
        // Undoes the previous match's loser tint and zeroes the targets, the revealed counts and
        // both clocks. The MatchTimer loop needs MatchTime back at 0 to run again.
        PlayerA.color = new Color(1, 1, 1, 1);
        PlayerB.color = new Color(1, 1, 1, 1);
        ScoreA = 0;
        ScoreB = 0;
        displayScoreA = 0;
        displayScoreB = 0;
        MatchTime = 0;
        displayTime = 0;
        Timer.text = "" + 0 + "'";
        UpdateScore();
    }

}
