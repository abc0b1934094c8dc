/*
 * Builds two eight-club knockout brackets, bottom and top, as UI objects. Generate produces seeded
 * pairings for each round and stores them in rounds. GenerateTournamentBottom or
 * GenerateTournamentTop must run first: it creates one club object per seed under the
 * opening-round columns and keeps those objects in teamListBottom or teamListTop. Each later
 * StartTournament call raises that side's counter. The first call clones the clubs of the
 * two-match round into the next columns, the second clones the final pair, and later calls add
 * nothing. Clubs advance by matching object names to seed numbers, not by any played result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// One bracket stage. Its round number counts down toward the final, which is round 0, and Matches
/// holds its pairings by seed number.
/// </summary>
[Serializable]
public class Round
{
	public Match[] Matches;
	public int round;
}

public class Simulator : MonoBehaviour
{
	public GameObject club;
	/// <summary>
	/// Column parents used by index: 0–1 bottom opening round, 2–3 top opening round, 4–5 bottom
	/// two-match round, 6–7 top two-match round, 8 bottom final, 9 top final.
	/// </summary>
	public Transform[] roundsPrefab;
	/// <summary>
	/// Shared by both sides and read by both Start methods; a Start call before any Generate call
	/// would iterate a null array.
	/// </summary>
	private Round[] rounds;
	/// <summary>
	/// Opening-round club objects named by seed; the Start methods look them up by name.
	/// </summary>
	List<GameObject> teamListBottom = new List<GameObject>();
	List<GameObject> teamListTop = new List<GameObject>();
	/// <summary>
	/// Counts calls to the Start methods: a value of 1 builds the two-match round, 2 builds the
	/// final, and higher values build nothing.
	/// </summary>
	int counterBottom;
	int counterTop;

	/// <summary>
	/// Only the round with round == 2 creates objects: four matches, 1–8, 4–5, 2–7 and 3–6. The
	/// first two matches stay under column 2, and once count reaches 2 the last two are moved to
	/// column 3.
	/// </summary>
	public void GenerateTournamentTop()
	{
		int count = 0;
		rounds = Generate(8);
		foreach (var round in rounds)
		{
			foreach (var round1Match in round.Matches)
			{

				if (round.round == 2)
				{
					var x = Instantiate(club, transform.position, Quaternion.identity); ;
					x.transform.parent = roundsPrefab[2];
					x.transform.localScale = Vector3.one;
					// The seed-number name is what the Start methods later match against.
					x.name = "" + round1Match.PlayerA;
					roundsPrefab[2].GetComponent<UIGrid>().enabled = true;
					var y = Instantiate(club, transform.position, Quaternion.identity); ;
					y.transform.parent = roundsPrefab[2];
					y.transform.localScale = Vector3.one;
					y.name = "" + round1Match.PlayerB;
					roundsPrefab[2].GetComponent<UIGrid>().enabled = true;
					if (count >= 2)
					{
						x.transform.parent = roundsPrefab[3];
						x.transform.localScale = Vector3.one;
						x.name = "" + round1Match.PlayerA;
						roundsPrefab[3].GetComponent<UIGrid>().enabled = true;
					
						y.transform.parent = roundsPrefab[3];
						y.transform.localScale = Vector3.one;
						y.name = "" + round1Match.PlayerB;
						roundsPrefab[3].GetComponent<UIGrid>().enabled = true;
					}
					teamListTop.Add(x);
					teamListTop.Add(y);
					count++;
					
				}
			}
		}
	}
	/// <summary>
	/// Same as the top version, but it uses columns 0 and 1 and teamListBottom.
	/// </summary>
	public void GenerateTournamentBottom()
	{
		int count = 0;
		rounds = Generate(8);
		foreach (var round in rounds)
		{
			foreach (var round1Match in round.Matches)
			{

				if (round.round == 2)
				{
					var x = Instantiate(club, transform.position, Quaternion.identity); ;
					x.transform.parent = roundsPrefab[0];
					x.transform.localScale = Vector3.one;
					x.name = "" + round1Match.PlayerA;
					roundsPrefab[0].GetComponent<UIGrid>().enabled = true;
					var y = Instantiate(club, transform.position, Quaternion.identity); ;
					y.transform.parent = roundsPrefab[0];
					y.transform.localScale = Vector3.one;
					y.name = "" + round1Match.PlayerB;
					roundsPrefab[0].GetComponent<UIGrid>().enabled = true;
					if (count >= 2)
					{
						x.transform.parent = roundsPrefab[1];
						x.transform.localScale = Vector3.one;
						x.name = "" + round1Match.PlayerA;
						roundsPrefab[1].GetComponent<UIGrid>().enabled = true;

						y.transform.parent = roundsPrefab[1];
						y.transform.localScale = Vector3.one;
						y.name = "" + round1Match.PlayerB;
						roundsPrefab[1].GetComponent<UIGrid>().enabled = true;
					}
					teamListBottom.Add(x);
					teamListBottom.Add(y);
					count++;
				}
				



			}
		}
	}
	public void StartTournamentBottom()
	{
		// The counter is raised before the checks, so the first call sees 1 and the second sees 2.
		counterBottom++;
	
		int count = 0;
		foreach (var round in rounds)
		{
			foreach (var round2Match in round.Matches)
			{
				// Round 1 holds matches 1–4 and 2–3; count separates the first match (column 4)
				// from the second (column 5).
				if (round.round == 1 && counterBottom == 1)
				{
					for (int i = 0; i < teamListBottom.Count; i++)
					{
						if (teamListBottom[i].name.Equals(round2Match.PlayerA.ToString()))
						{
							// Clones the opening-round object instead of moving it, so the earlier
							// column keeps its copy; the name is reset to drop the "(Clone)"
							// suffix Unity adds.
							var x = Instantiate(teamListBottom[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[4];
							roundsPrefab[4].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
							x.name = teamListBottom[i].name;
							if (count >= 1)
							{
								x.transform.parent = roundsPrefab[5];
								roundsPrefab[5].GetComponent<UIGrid>().enabled = true;
							}
						}
						else if (teamListBottom[i].name.Equals(round2Match.PlayerB.ToString()))
						{
							var x = Instantiate(teamListBottom[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[4];
							roundsPrefab[4].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
							x.name = teamListBottom[i].name;
							if (count >= 1)
							{
								x.transform.parent = roundsPrefab[5];
								roundsPrefab[5].GetComponent<UIGrid>().enabled = true;
							}
						}

					}
					// Raised once per match, after both of its clubs have been placed.
					count++;
					

				}

				else if (round.round == 0 && counterBottom == 2)
				{
					for (int i = 0; i < teamListBottom.Count; i++)
					{
						if (teamListBottom[i].name.Equals(round2Match.PlayerA.ToString()))
						{
							var x = Instantiate(teamListBottom[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[8];
							roundsPrefab[8].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
						}
						else if (teamListBottom[i].name.Equals(round2Match.PlayerB.ToString()))
						{
							var x = Instantiate(teamListBottom[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[8];
							roundsPrefab[8].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
						}
					}
				
				}
			}
		}
	}
	/// <summary>
	/// Mirror of StartTournamentBottom, using teamListTop and columns 6, 7 and 9.
	/// </summary>
	public void StartTournamentTop()
	{
		counterTop++;

		int count = 0;
		foreach (var round in rounds)
		{
			foreach (var round2Match in round.Matches)
			{
				if (round.round == 1 && counterTop == 1)
				{
					for (int i = 0; i < teamListTop.Count; i++)
					{
						if (teamListTop[i].name.Equals(round2Match.PlayerA.ToString()))
						{
							var x = Instantiate(teamListTop[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[6];
							roundsPrefab[6].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
							x.name = teamListTop[i].name;
							if (count >= 1)
							{
								x.transform.parent = roundsPrefab[7];
								roundsPrefab[7].GetComponent<UIGrid>().enabled = true;
							}
						}
						else if (teamListTop[i].name.Equals(round2Match.PlayerB.ToString()))
						{
							var x = Instantiate(teamListTop[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[6];
							roundsPrefab[6].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
							x.name = teamListTop[i].name;
							if (count >= 1)
							{
								x.transform.parent = roundsPrefab[7];
								roundsPrefab[7].GetComponent<UIGrid>().enabled = true;
							}
						}

					}
					count++;
				}
				else if (round.round == 0 && counterTop == 2)
				{
					for (int i = 0; i < teamListTop.Count; i++)
					{
						if (teamListTop[i].name.Equals(round2Match.PlayerA.ToString()))
						{
							var x = Instantiate(teamListTop[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[9];
							roundsPrefab[9].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
						}
						else if (teamListTop[i].name.Equals(round2Match.PlayerB.ToString()))
						{
							var x = Instantiate(teamListTop[i], transform.position, Quaternion.identity);
							x.transform.parent = roundsPrefab[9];
							roundsPrefab[9].GetComponent<UIGrid>().enabled = true;
							x.transform.localPosition = Vector3.zero;
							x.transform.localScale = Vector3.one;
						}
					}

				}
			}
		}
	}

	/// <summary>
	/// Builds the rounds from the final outward, each with twice as many matches as the one before.
	/// For 8 players the log gives 3 rounds: round 0 is 1–2, round 1 is 1–4 and 2–3, and round 2 is
	/// 1–8, 4–5, 2–7 and 3–6.
	/// </summary>
	static Round[] Generate(int playersNumber)
	{
		int roundsNumber = (int)Math.Log(playersNumber, 2);
		Round[] memo = new Round[roundsNumber];
		for (int i = 0; i < roundsNumber; i++)
		{
			Round round = new Round();
			round.round = i;

			Round previousRound = i > 0 ? memo[i - 1] : null;

			if (previousRound == null)
			{
				round.Matches = new Match[] {
					new Match() { PlayerA = 1, PlayerB = 2 }
				};
			}
			else
			{
				round.Matches = new Match[previousRound.Matches.Length * 2];
				// avg + |seed − avg| equals players + 1 − seed, where players is this round's
				// match count times two. For 8 players avg is 4.5, so seed 1 meets 8 and seed 4
				// meets 5.
				float avg = ((round.Matches.Length * 2) + 1) / 2f;
				int j = 0;
				foreach (var match in previousRound.Matches)
				{
					// Each earlier seed heads one new match in the same order, so j advances twice
					// for each earlier match.
					round.Matches[j] = new Match
					{
						PlayerA = match.PlayerA,
						PlayerB = (int)(avg + Math.Abs(match.PlayerA - avg))
					};
					j++;
					round.Matches[j] = new Match
					{
						PlayerA = match.PlayerB,
						PlayerB = (int)(avg + Math.Abs(match.PlayerB - avg))
					};
					j++;
				}
			}
			memo[i] = round;
		}
		// Reversed so that index 0 is the opening round and the last entry is the final.
		return memo.Reverse().ToArray();
	}
}
