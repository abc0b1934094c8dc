/*
 * Builds two eight-club knockout brackets out of NGUI club objects, one for the computer and one
 * for the player. Generate lays out seeded matches starting from the final and working outward,
 * then returns them with the opening round first. Each GenerateTournament method walks those
 * rounds in that order. It clones the club template for the eight opening-round seats, then copies
 * those clones forward into the semifinal, final and prize slots by matching object names to seed
 * numbers. AddTeam gives each opening seat a club image URL and removes that club from the shared
 * data list. GenerateTournamentComputer must run before GenerateTournamentPlayer, because the data
 * list is filled only there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AppAdvisory.DataAccessTier.Collections;
using System;

public class Program : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last Program that woke, so other scripts can reach it without a scene
    /// reference.
    /// </summary>
    public static Program instance;
 
    /// <summary>
    /// Template instantiated for every opening-round seat; later rounds clone those seats rather
    /// than this template.
    /// </summary>
    public GameObject club;
    /// <summary>
    /// Seed number of the human player inside the player bracket, chosen in
    /// GenerateTournamentPlayer and compared against club object names.
    /// </summary>
    public int PlayerID;
    /// <summary>
    /// Bracket containers by index: 0 and 9 hold the computer's opening round, 2 and 1 its
    /// semifinals and 3 its final; 11 and 4 hold the player's opening round, 6 and 5 its semifinals
    /// and 7 its final; 8 is the prize slot. The array needs at least twelve entries.
    /// </summary>
    public Transform[] parents;
    public Round[] roundsPlayer; 
    public Round[] roundsComputer;
    public GameObject playMatchButton;
    public GameObject continueButton;
    /// <summary>
    /// Texture put on whichever club object stands for the player, replacing that object's club
    /// image.
    /// </summary>
    public Texture2D circle;
    /// <summary>
    /// Opening-round seats of each bracket, eight per generate call, named by seed number; later
    /// rounds find their clubs here by name. These lists are only appended to, so a second generate
    /// call adds eight more entries under the same names.
    /// </summary>
    public List<GameObject> clubListComputer = new List<GameObject>();
    public List<GameObject> clubListPlayer = new List<GameObject>();

    /// <summary>
    /// Player-bracket clones for the semifinal and final, kept so the player's seed can be found
    /// and marked in those rounds.
    /// </summary>
    List<GameObject> clubListPlayerSecondRound = new List<GameObject>();
    List<GameObject> clubListPlayerThirdRound = new List<GameObject>();
    /// <summary>
    /// Working copy of the generator's round data; AddTeam removes entries as clubs are assigned,
    /// so no club image repeats until GenerateTournamentComputer copies the data again.
    /// </summary>
    List<RoundData> data = new List<RoundData>();

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    IEnumerator Start()
    {  
        yield return new WaitForSeconds (2);
    }

    public void GenerateTournamentComputer ()
    {
        // ToList makes a new list, so the removals in AddTeam leave PlayerGenerator's array
        // untouched.
        data = PlayerGenerator.instance.allRoundData.ToList();
     
        int index = 0;
        int index_1 = 0;
        // Rounds arrive as round 2 (four opening matches, seeds 1 to 8), round 1 (two semifinals,
        // seeds 1 to 4), then round 0 (the final). The later branches search clubListComputer,
        // which only round 2 fills, so this order is required.
        roundsComputer = Generate(8);
        foreach (Round r in roundsComputer)
        {
            foreach (Match m in r.Matches)
            {
                if (r.round == 2)
                {
                    Transform parent= parents[0];

                    // index_1 counts opening matches: the first two go to parents[0] and the last
                    // two to parents[9], splitting the eight clubs into two halves.
                    if (index_1 >= 2)
                    {
                        parent = parents[9];
                    }
                    else
                    {
                        parent = parents[0];
                    }

                    // AddChild instantiates the template under parent; each seat is named by its
                    // seed so the later rounds can find it by name.
                    GameObject newObject = NGUITools.AddChild(parent.gameObject, club);

                    newObject.name = "" + m.PlayerA;
                    newObject.transform.parent = parent;

                    NGUITools.SetActive(newObject, true);

                    GameObject newObject1 = NGUITools.AddChild(parent.gameObject, club);
                    newObject1.name = "" + m.PlayerB;
                    newObject1.transform.parent = parent;

                    NGUITools.SetActive(newObject1, true);

                    // Each call draws a random club still in data and removes it, so the eight
                    // opening seats get distinct clubs.
                    newObject.GetComponent<PlayerClub>().playerFaceURL = AddTeam(0, data.Count);
                    newObject1.GetComponent<PlayerClub>().playerFaceURL = AddTeam(0, data.Count);

                    newObject.GetComponent<UITexture>().depth = 2;
                    newObject1.GetComponent<UITexture>().depth = 2;

                    // Starts a half-second alpha tween to full opacity on each new seat.
                    TweenAlpha.Begin(newObject, 0.5f, 1, 0);
                    TweenAlpha.Begin(newObject1, 0.5f, 1, 0);

                    parent.GetComponent<UIGrid>().enabled = true;

                    clubListComputer.Add(newObject);
                    clubListComputer.Add(newObject1);

                    index_1++;
                }
                else if (r.round == 1)
                {
                    // index counts semifinal matches: the first (index 1, odd) goes to parents[2]
                    // and the second to parents[1].
                    index++;

                    for (int i = 0; i < clubListComputer.Count; i++)
                    {
                        Transform parent = parents[1]; 

                        if (index % 2 == 0)
                        {
                            parent = parents[1];
                        }
                        else
                        {
                            parent = parents[2];
                        }

                        // Only the eight opening-round seats are searched, so after a single
                        // generate call each semifinal seed matches one object and gets one clone.
                        if (clubListComputer[i].name.Equals(m.PlayerA.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListComputer[i]);
                            newObject.transform.parent = parent;
                            // Later-round clones start inactive, unlike the opening seats, and the
                            // seat's image URL is copied over explicitly.
                            NGUITools.SetActive(newObject, false);
                            parent.GetComponent<UIGrid>().enabled = true;
                            newObject.name = "" + m.PlayerA;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                        }
                        else if (clubListComputer[i].name.Equals(m.PlayerB.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListComputer[i]);
                            newObject.transform.parent = parent;
                            NGUITools.SetActive(newObject, false);
                            parent.GetComponent<UIGrid>().enabled = true;
                            newObject.name = "" + m.PlayerB;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                        }
                    }
                }
                else if (r.round == 0)
                {
                    // Final: Generate always makes this match seed 1 against seed 2, so clones of
                    // those two opening seats go to parents[3].
                    for (int i = 0; i < clubListComputer.Count; i++)
                    {
                        Transform parent = parents[3]; 

                        if (clubListComputer[i].name.Equals(m.PlayerA.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListComputer[i]);
                            NGUITools.SetActive(newObject, false);
                            newObject.name = "" + m.PlayerA;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                        }
                        else if (clubListComputer[i].name.Equals(m.PlayerB.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListComputer[i]);
                            NGUITools.SetActive(newObject, false);
                            newObject.name = "" + m.PlayerB;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                        }

                        parent.GetComponent<UIGrid>().enabled = true;
                    }

                    // Range(1, 3) returns 1 or 2 and picks the winner: 1 copies PlayerA's seat
                    // into the prize slot, 2 copies PlayerB's.
                    int random = UnityEngine.Random.Range(1, 3);

                    Transform parent_prize = parents[8];

                    for (int i = 0; i < clubListComputer.Count; i++)
                    {
                        if (random == 1)
                        {
                            if (clubListComputer[i].name.Equals(m.PlayerA.ToString()))
                            {
                                GameObject newObject = NGUITools.AddChild(parent_prize.gameObject, clubListComputer[i]);
                                NGUITools.SetActive(newObject, false);
                                newObject.name = "" + m.PlayerA;

                                newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                            }
                        }
                        else if (random == 2)
                        {
                            if (clubListComputer[i].name.Equals(m.PlayerB.ToString()))
                            {
                                GameObject newObject = NGUITools.AddChild(parent_prize.gameObject, clubListComputer[i]);
                                NGUITools.SetActive(newObject, false);
                                newObject.name = "" + m.PlayerB;

                                newObject.GetComponent<PlayerClub>().playerFaceURL = clubListComputer[i].GetComponent<PlayerClub>().playerFaceURL;
                            }
                        }

                        parent_prize.GetComponent<UIGrid>().enabled = true;
                    }
                }
            }
        }
    }
    public void GenerateTournamentPlayer ()
    {
        int index = 0;
        int index_1 = 0;

        // Integer Random.Range excludes its max, so PlayerID is a seed from 1 to 8. Seeds 1 to 4
        // appear in the semifinals, and only seed 1 or 2 reaches the final.
        PlayerID = UnityEngine.Random.Range(1, 9);

        roundsPlayer = Generate(8);
        foreach (Round r in roundsPlayer)
        {
            foreach (Match m in r.Matches)
            {
                if (r.round == 2)
                {
                    Transform parent = parents[4];

                    // The same split as the computer bracket, but with the halves reversed: the
                    // first two opening matches go to parents[11] and the last two to parents[4].
                    if (index_1 >= 2)
                    {
                        parent = parents[4];
                    }
                    else
                    {
                        parent = parents[11];
                    }

                    GameObject newObject = NGUITools.AddChild(parent.gameObject, club);
                    newObject.name = "" + m.PlayerA;

                    NGUITools.SetActive(newObject, true);

                    GameObject newObject1 = NGUITools.AddChild(parent.gameObject, club);
                    newObject1.name = "" + m.PlayerB;

                    NGUITools.SetActive(newObject1, true);

                    // These draws continue from the data left by GenerateTournamentComputer, so
                    // the player bracket gets clubs not used there. If data is already empty,
                    // AddTeam throws.
                    newObject.GetComponent<PlayerClub>().playerFaceURL = AddTeam(0, data.Count);
                    newObject1.GetComponent<PlayerClub>().playerFaceURL = AddTeam(0, data.Count);


                    newObject.GetComponent<UITexture>().depth = 2;
                    newObject1.GetComponent<UITexture>().depth = 2;

                    TweenAlpha.Begin(newObject, 0.5f, 1, 0);
                    TweenAlpha.Begin(newObject1, 0.5f, 1, 0);

                    parent.GetComponent<UIGrid>().enabled = true;

                    clubListPlayer.Add(newObject);
                    clubListPlayer.Add(newObject1);

                    index_1++;
                }
                else if (r.round == 1)
                {
                    index++;

                    for (int i = 0; i < clubListPlayer.Count; i++)
                    {
                        Transform parent = parents[5];

                        // The first semifinal (index 1) goes to parents[6] and the second to
                        // parents[5].
                        if (index % 2 == 0)
                        {
                            parent = parents[5];
                        }
                        else
                        {
                            parent = parents[6];
                        }

                        if (clubListPlayer[i].name.Equals(m.PlayerA.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListPlayer[i]);
                            newObject.transform.parent = parent;
                            NGUITools.SetActive(newObject, false);
                            parent.GetComponent<UIGrid>().enabled = true;
                            newObject.name = "" + m.PlayerA;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;


                            // Recorded so the check below can mark the player's semifinal seat.
                            clubListPlayerSecondRound.Add(newObject);
                        }
                        else if (clubListPlayer[i].name.Equals(m.PlayerB.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListPlayer[i]);
                            newObject.transform.parent = parent;
                            NGUITools.SetActive(newObject, false);
                            parent.GetComponent<UIGrid>().enabled = true;
                            newObject.name = "" + m.PlayerB;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;


                            clubListPlayerSecondRound.Add(newObject);
                        }
                    }

                    // If the ID of the player is the same as one of the object in the second round id, then display it as the player
                    foreach (GameObject g in clubListPlayerSecondRound)
                    {
                        // The list grows across both semifinal matches and is rescanned after each
                        // one. Only a PlayerID from 1 to 4 can match here, and marking the same
                        // object again sets the same values.
                        if (g.name == (PlayerID).ToString ())
                        {
                            g.GetComponent<PlayerClub>().playerFaceURL = "";
                            g.GetComponent<UITexture>().mainTexture = circle;
                        }
                    }
                }
                else if (r.round == 0)
                {
                    for (int i = 0; i < clubListPlayer.Count; i++)
                    {
                        Transform parent = parents[7];

                        if (clubListPlayer[i].name.Equals(m.PlayerA.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListPlayer[i]);
                            NGUITools.SetActive(newObject, false);
                            newObject.name = "" + m.PlayerA;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;

                            // Same bookkeeping for the final; only seed 1 or 2 ever lands in this
                            // list.
                            clubListPlayerThirdRound.Add(newObject);
                        }
                        else if (clubListPlayer[i].name.Equals(m.PlayerB.ToString()))
                        {
                            GameObject newObject = NGUITools.AddChild(parent.gameObject, clubListPlayer[i]);
                            NGUITools.SetActive(newObject, false);
                            newObject.name = "" + m.PlayerB;

                            newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;

                            clubListPlayerThirdRound.Add(newObject);
                        }

                        parent.GetComponent<UIGrid>().enabled = true;

                        // If the ID of the player is the same as one of the object in the third round id, then display it as the player
                        foreach (GameObject g in clubListPlayerThirdRound)
                        {
                            // Runs once per scanned opening seat; break stops at the first object
                            // named PlayerID.
                            if (g.name == (PlayerID).ToString())
                            {
                                g.GetComponent<PlayerClub>().playerFaceURL = "";
                                g.GetComponent<UITexture>().mainTexture = circle;
                                break;
                            }
                        }
                    }

                    int random = UnityEngine.Random.Range(1, 3);

                    // Unlike the computer bracket, this prize slot's grid is not enabled here.
                    Transform parent_prize = parents[8];

                    for (int i = 0; i < clubListPlayer.Count; i++)
                    {
                        // If the ID of the player is one of the finalists, then display it as the player
                        if (PlayerID.Equals(m.PlayerA))
                        {
                            // When the player is a finalist, the player's opening-round seat is
                            // marked as well. This happens on the first pass of the outer loop,
                            // before any prize clone, so if the player's seat wins, the prize copy
                            // gets an empty URL and, as a clone, the circle texture.
                            for (int j = 0; j < clubListPlayer.Count; j++)
                            {
                                if (clubListPlayer[j].name.Equals(PlayerID.ToString()))
                                {
                                    clubListPlayer[j].GetComponent<PlayerClub>().playerFaceURL = "";
                                    clubListPlayer[j].GetComponent<UITexture>().mainTexture = circle;
                                }
                            }
                        }
                        else if (PlayerID.Equals(m.PlayerB))
                        {
                            for (int j = 0; j < clubListPlayer.Count; j++)
                            {
                                if (clubListPlayer[j].name.Equals(PlayerID.ToString()))
                                {
                                    clubListPlayer[j].GetComponent<PlayerClub>().playerFaceURL = "";
                                    clubListPlayer[j].GetComponent<UITexture>().mainTexture = circle;
                                }
                            }
                        }

                        // The winner is chosen by the same 1-or-2 rule as in the computer bracket.
                        if (random == 1)
                        {
                            if (clubListPlayer[i].name.Equals(m.PlayerA.ToString()))
                            {
                                GameObject newObject = NGUITools.AddChild(parent_prize.gameObject, clubListPlayer[i]);
                                NGUITools.SetActive(newObject, false);
                                newObject.name = "" + m.PlayerA;

                                newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;
                            }
                        }
                        else if (random == 2)
                        {
                            if (clubListPlayer[i].name.Equals(m.PlayerB.ToString()))
                            {
                                GameObject newObject = NGUITools.AddChild(parent_prize.gameObject, clubListPlayer[i]);
                                NGUITools.SetActive(newObject, false);
                                newObject.name = "" + m.PlayerB;

                                newObject.GetComponent<PlayerClub>().playerFaceURL = clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the player's opening-round seat for any PlayerID from 1 to 8, while
    /// GenerateTournamentPlayer marks that seat only when the player is a finalist. Call this after
    /// GenerateTournamentPlayer has filled clubListPlayer and set PlayerID.
    /// </summary>
    public void SetPlayer ()
    {
        for (int i = 0; i < clubListPlayer.Count; i++)
        {
            if (clubListPlayer[i].name.Equals(PlayerID.ToString()))
            {
                clubListPlayer[i].GetComponent<PlayerClub>().playerFaceURL = "";
                clubListPlayer[i].GetComponent<UITexture>().mainTexture = circle;
            }
        }
    }

    /// <summary>
    /// Generate tournament set for playersNumber players
    /// </summary>
    /// <param name="playersNumber">Number of players</param>
    /// <returns>Generated data</returns>
    static Round[] Generate(int playersNumber)
    {
        // Chosen once per call and applied to every round, so it sets which side of each match
        // holds the mirrored seed.
        int mirrorSide = UnityEngine.Random.Range(1, 3);

        // Number of rounds for the bracket: log2 of 8 gives 3, numbered 0 (final) to 2 (opening).
        int numberOfRounds = (int)Math.Log(playersNumber, 2);
        Round[] rounds = new Round[numberOfRounds];
        for (int i = 0; i < numberOfRounds; i++)
        {
            Round round = new Round();
            round.round = i;
            var previousRound = i > 0 ? rounds[i - 1] : null;
            //first round
            if (previousRound == null)
            {
                // Round 0 is built first and is the final, always seed 1 against seed 2; each
                // later i doubles the match count outward from it.
                round.Matches = new[]
                {
                    new Match {PlayerA = 1, PlayerB = 2}
                };

            }
            //other rounds
            else
            {
                var newMatches = new Match[previousRound.Matches.Length * 2];
                // For n new matches the seeds run from 1 to 2n and middleNumber is their midpoint,
                // so middle + |x - middle| maps a seed x to 2n + 1 - x. Example: round 1 has
                // middle 2.5, pairing 1 with 4 and 2 with 3; round 2 has middle 4.5, giving 1 v 8,
                // 4 v 5, 2 v 7 and 3 v 6.
                float middleNumber = (newMatches.Length * 2 + 1) / 2f;
                int index1 = 0;
                foreach (var m in previousRound.Matches)
                {
                    // Each previous match becomes two: its PlayerA against that seed's mirror,
                    // then its PlayerB against that seed's mirror. mirrorSide 1 puts the mirror in
                    // PlayerA of both new matches and mirrorSide 2 puts it in PlayerB; the
                    // pairings are the same either way.
                    newMatches[index1] = new Match
                    {
                        PlayerA = mirrorSide == 1 ? (int)(middleNumber + Math.Abs(m.PlayerA - middleNumber)) : m.PlayerA,
                        PlayerB = mirrorSide == 1 ? m.PlayerA : (int)(middleNumber + Math.Abs(m.PlayerA - middleNumber))
                    };
                    index1++;
                    newMatches[index1] = new Match
                    {
                        PlayerA = mirrorSide == 2 ? m.PlayerB : (int)(middleNumber + Math.Abs(m.PlayerB - middleNumber)),
                        PlayerB = mirrorSide == 2 ? (int)(middleNumber + Math.Abs(m.PlayerB - middleNumber)) : m.PlayerB
                    };
                    index1++;

                }
                round.Matches = newMatches;
            }
            rounds[i] = round;
        }
        // Reversed so callers get the opening round (round 2) first and the final (round 0) last.
        return rounds.Reverse().ToArray();
    }

    /// <summary>
    /// Returns an image URL for one randomly chosen club and removes every data entry for that
    /// club, so later calls never pick it again. min and max go to Random.Range, whose integer max
    /// is exclusive.
    /// </summary>
    string AddTeam(int min, int max)
    {
        // data must hold at least one entry; with an empty list, Range(0, 0) returns 0 and the
        // index lookup throws.
        RoundData team_data = data[UnityEngine.Random.Range(min, max)];

        string URL = "http://futhead.cursecdn.com/static/img/18/clubs/";

        // The scan reaches an entry of team_data's own club, since team_data was taken from data,
        // and the URL then gets the Club_Id and a .png suffix.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].Club_Id.Equals(team_data.Club_Id))
            {
                URL = "http://futhead.cursecdn.com/static/img/18/clubs/" + team_data.Club_Id + ".png";

                // FindAll searches an array copy of data, so the Remove calls that follow do not
                // disturb that search; afterwards the outer loop meets no more entries of this
                // club.
                RoundData[] clubEntries = Array.FindAll(data.ToArray(), c => c.Club_Id.Equals(team_data.Club_Id));

                foreach (var entry in clubEntries)
                {
                    data.Remove(entry);
                }
            }
        }

        return URL;
    }
}
