/*
 * Plays out the user's tournament matches as a short timed animation whose results are fixed
 * before kick-off. SetVictories gathers the user's matches from Program's rounds into data and
 * counts them in victories, and the CheckFinalists coroutine may append a final and raise that
 * count. Each GetMatch resets the HUD, loads the opponent's badge and picks both scores from
 * victories and index. StartMatch then runs MatchTimer, which counts a 90-minute clock in about
 * ten seconds and greys the loser, alongside MatchScorer, which reveals the goals one card at a
 * time. GetMatch must come before StartMatch, since both coroutines read the scores and faces it
 * sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TheNextFlow.UnityPlugins;
using UnityEngine;

public class MatchSimulator : MonoBehaviour
{
	public static MatchSimulator instance;

	public UIGrid GridPlayerA;

	public UIGrid GridPlayerB;

	public UITexture PlayerA;

	public UITexture PlayerB;

	public UILabel Timer;

	public UILabel ScoreALabel;

	public UILabel ScoreBLabel;

	public UILabel FinishLabel;

	/// <summary>
	/// True when the user's side loses the current match; GetMatch sets it and MatchTimer reads it
	/// to choose which badge to grey.
	/// </summary>
	public bool lost;

	/// <summary>
	/// Goal totals for sides A and B, fixed by GetMatch; MatchScorer keeps revealing goals until
	/// the display counters reach them.
	/// </summary>
	public int ScoreA;

	public int ScoreB;

	/// <summary>
	/// Starts as the number of the user's matches up to round 2, plus one if CheckFinalists finds
	/// the user in the final. GetMatch switches on it and lowers it after each win, so before each
	/// call it equals the matches left, that one included.
	/// </summary>
	public int victories;

	/// <summary>
	/// Copied from victories in SetVictories and raised by one only when the fourth match's coin
	/// flip goes the user's way.
	/// </summary>
	public int rewardCount;

	/// <summary>
	/// Grey, half-transparent tint that MatchTimer puts on the loser's badge; ResetStats restores
	/// white.
	/// </summary>
	private Color looseColor = new Color(0.45f, 0.45f, 0.45f, 0.45f);

	/// <summary>
	/// Shown match minute, advancing nine times as fast as MatchTime; each goal card is stamped
	/// with it.
	/// </summary>
	private float displayTime;

	/// <summary>
	/// Real seconds since kick-off; the match ends once it reaches 10.
	/// </summary>
	private float MatchTime;

	/// <summary>
	/// Goals revealed so far for each side, counted up by MatchScorer toward ScoreA and ScoreB.
	/// </summary>
	private int displayScoreA;

	private int displayScoreB;

	/// <summary>
	/// The user's matches in play order, filled by SetVictories and possibly extended with a final
	/// by CheckFinalists.
	/// </summary>
	public List<Match> data = new List<Match>();

	/// <summary>
	/// Position in data of the next match; GetMatch passes it to UpdateMatchHUD as the round and
	/// then increments it.
	/// </summary>
	private int index;

	/// <summary>
	/// Side IDs read by CheckFinalists from the pair under Program.instance.parents[8].
	/// </summary>
	private int finalOpponentId;

	private int finalPlayerId;

	/// <summary>
	/// Every goal card and placeholder MatchScorer has created; GetMatch hides and reparents them
	/// before each new match.
	/// </summary>
	private List<GameObject> goalMakersList = new List<GameObject>();

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Walks every match of every round and adds each one in a round of at most 2 where the user's
	/// ID is PlayerA or PlayerB. Example: a user found in three such matches gives data three
	/// entries and victories 3.
	/// </summary>
	public void SetVictories()
	{
		for (int i = 0; i < Program.instance.roundsPlayer.Length; i++)
		{
			for (int j = 0; j < Program.instance.roundsPlayer[i].Matches.Length; j++)
			{
				if (Program.instance.PlayerID.Equals(Program.instance.roundsPlayer[i].Matches[j].PlayerA) && Program.instance.roundsPlayer[i].round <= 2)
				{
					data.Add(Program.instance.roundsPlayer[i].Matches[j]);
					victories++;
				}
				if (Program.instance.PlayerID.Equals(Program.instance.roundsPlayer[i].Matches[j].PlayerB) && Program.instance.roundsPlayer[i].round <= 2)
				{
					data.Add(Program.instance.roundsPlayer[i].Matches[j]);
					victories++;
				}
			}
		}
		rewardCount = victories;
	}

	public void GetMatch()
	{
		// Clearing both face URLs first means that after UpdateMatchHUD only the opponent's side
		// has one; every branch below treats the empty side as the user's.
		ResetStats();
		UpdateMatchHUD(data[index].PlayerA, data[index].PlayerB, index);
		// The opponent's scorers come from its club, named by the file of its badge address.
		ClubConverter.instance.GetTeam(System.IO.Path.GetFileNameWithoutExtension(PlayerA.GetComponent<PlayerClub>().playerFaceURL + PlayerB.GetComponent<PlayerClub>().playerFaceURL));
		// Goal cards from the previous match are hidden and moved out of the scoring grids, so the
		// new match starts with empty grids.
		for (int i = 0; i < goalMakersList.Count; i++)
		{
			goalMakersList[i].SetActive(false);
			goalMakersList[i].transform.parent = Manager.instance.UIRoot.transform;
		}
		// From here index counts matches from 1, so index == 4 below means the fourth match.
		index++;
		// Integer Random.Range excludes its upper bound, so Range(2, 5) gives 2-4 goals and
		// Range(0, 1) always gives 0. Trace with victories 4: the first three calls hit cases 4, 3
		// and 2, each giving the user the win and lowering victories; the fourth hits case 1 with
		// index 4 and is decided by coin flip. Any other value matches no case, leaving both
		// scores at 0 and lost unchanged.
		switch (victories)
		{
		// Case 1 does not lower victories: outside the fourth match the user loses.
		case 1:
			if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				// Fourth match: the play button gives way to continue whatever the result, and
				// Range(0, 2) gives an even chance of a 2-4 to 0 win.
				if (index == 4)
				{
					Program.instance.playMatchButton.SetActive(false);
					Program.instance.continueButton.SetActive(true);
					int coinFlip = UnityEngine.Random.Range(0, 2);
					if (coinFlip == 0)
					{
						ScoreA = UnityEngine.Random.Range(2, 5);
						ScoreB = UnityEngine.Random.Range(0, 1);
						lost = false;
						rewardCount++;
					}
					else
					{
						ScoreA = UnityEngine.Random.Range(0, 1);
						ScoreB = UnityEngine.Random.Range(2, 5);
						lost = true;
					}
				}
				else
				{
					ScoreA = UnityEngine.Random.Range(0, 1);
					ScoreB = UnityEngine.Random.Range(2, 5);
					lost = true;
				}
			}
			else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				if (index == 4)
				{
					Program.instance.playMatchButton.SetActive(false);
					Program.instance.continueButton.SetActive(true);
					int coinFlip = UnityEngine.Random.Range(0, 2);
					if (coinFlip == 0)
					{
						ScoreB = UnityEngine.Random.Range(2, 5);
						ScoreA = UnityEngine.Random.Range(0, 1);
						lost = false;
						rewardCount++;
					}
					else
					{
						ScoreB = UnityEngine.Random.Range(0, 1);
						ScoreA = UnityEngine.Random.Range(2, 5);
						lost = true;
					}
				}
				else
				{
					// The user is side B here, so A's 2-4 against 0 is a loss.
					ScoreA = UnityEngine.Random.Range(2, 5);
					ScoreB = UnityEngine.Random.Range(0, 1);
					lost = true;
				}
			}
			break;
		// Cases 2 and 3 give the user's side 2-4 goals and the other side 0, then lower victories
		// so the next call lands one case lower.
		case 2:
			if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				ScoreA = UnityEngine.Random.Range(2, 5);
				ScoreB = UnityEngine.Random.Range(0, 1);
			}
			else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				ScoreA = UnityEngine.Random.Range(0, 1);
				ScoreB = UnityEngine.Random.Range(2, 5);
			}
			lost = false;
			victories--;
			break;
		case 3:
			if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				ScoreA = UnityEngine.Random.Range(2, 5);
				ScoreB = UnityEngine.Random.Range(0, 1);
			}
			else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				ScoreA = UnityEngine.Random.Range(0, 1);
				ScoreB = UnityEngine.Random.Range(2, 5);
			}
			lost = false;
			victories--;
			break;
		case 4:
			if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				ScoreA = UnityEngine.Random.Range(2, 5);
				// Here the opponent may score 0-2 rather than always 0, but fewer than the user.
				ScoreB = UnityEngine.Random.Range(0, Math.Min(3, ScoreA));
			}
			else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				// As side B the user still wins 2-4 to 0; the narrower opponent score applies only
				// when the user is side A.
				ScoreA = UnityEngine.Random.Range(0, 1);
				ScoreB = UnityEngine.Random.Range(2, 5);
			}
			lost = false;
			victories--;
			break;
		}
		// Both faces empty means UpdateMatchHUD set no opponent, because no branch matched or it
		// threw; the dialog's callback leaves the simulator and pays 15000 coins, saved at once.
		if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty) && PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
		{
			AndroidNativePopups.OpenAlertDialog("Error#301", "Seems like something went wrong when retrieving the teams, you have been awarded 15k coins. Sorry for the inconvenience.", "OK", delegate
			{
				MainMenyManager.instance.ExitSimulator();
				PlayerManager.instance.gold += 15000;
				PlayerManager.instance.Save();
				UIManager.instance.UpdatePlayerHUD();
			});
		}
	}

	/// <summary>
	/// Puts the shared circle texture on the user's side and starts the opponent's badge download
	/// by copying its playerFaceURL. For rounds below 3 with fewer than five matches, the opponent
	/// is the clubListPlayer object named by its ID; for round 3 or later with exactly four
	/// matches, both sides come from the two children of parents[8], the user being the one whose
	/// texture is the circle.
	/// </summary>
	private void UpdateMatchHUD(int PlayerAID, int PlayerBID, int round)
	{
		// Any exception is swallowed and leaves whatever was already set; if both faces are still
		// empty, GetMatch shows the error dialog.
		try
		{
			if (data.Count < 5 && round < 3)
			{
				if (PlayerAID.Equals(Program.instance.PlayerID))
				{
					PlayerA.mainTexture = Program.instance.circle;
					// If several club objects carry the opponent's ID as name, a download starts
					// for each and the last one's URL remains.
					foreach (GameObject clubObject in Program.instance.clubListPlayer.ToArray())
					{
						if (clubObject.name.Equals(PlayerBID.ToString()))
						{
							PlayerB.GetComponent<PlayerClub>().playerFaceURL = clubObject.GetComponent<PlayerClub>().playerFaceURL;
							PlayerB.GetComponent<PlayerClub>().StartDownload();
						}
					}
				}
				else if (PlayerBID.Equals(Program.instance.PlayerID))
				{
					PlayerB.mainTexture = Program.instance.circle;
					foreach (GameObject clubObject in Program.instance.clubListPlayer.ToArray())
					{
						if (clubObject.name.Equals(PlayerAID.ToString()))
						{
							PlayerA.GetComponent<PlayerClub>().playerFaceURL = clubObject.GetComponent<PlayerClub>().playerFaceURL;
							PlayerA.GetComponent<PlayerClub>().StartDownload();
						}
					}
				}
			}
			else if (data.Count == 4 && round >= 3)
			{
				if (Program.instance.parents[8].GetChild(0).GetComponent<UITexture>().mainTexture.Equals(Program.instance.circle))
				{
					PlayerA.mainTexture = Program.instance.circle;
					PlayerB.GetComponent<PlayerClub>().playerFaceURL = Program.instance.parents[8].GetChild(1).GetComponent<PlayerClub>().playerFaceURL;
					PlayerB.GetComponent<PlayerClub>().StartDownload();
				}
				else if (Program.instance.parents[8].GetChild(1).GetComponent<UITexture>().mainTexture.Equals(Program.instance.circle))
				{
					PlayerB.mainTexture = Program.instance.circle;
					PlayerA.GetComponent<PlayerClub>().playerFaceURL = Program.instance.parents[8].GetChild(0).GetComponent<PlayerClub>().playerFaceURL;
					PlayerA.GetComponent<PlayerClub>().StartDownload();
				}
			}
		}
		catch
		{
		}
	}

	public void SetFinalists()
	{
		StartCoroutine(CheckFinalists());
	}

	/// <summary>
	/// Waits one second, then scans the children of parents[8]: a child named with the user's ID
	/// and an empty face URL marks the user as a finalist and raises victories, and any other child
	/// is parsed as the opponent's ID. Once victories reaches 4 or more, a final with the user as
	/// PlayerA is appended to data.
	/// </summary>
	private IEnumerator CheckFinalists()
	{
		yield return new WaitForSeconds(1f);
		foreach (Transform tr in Program.instance.parents[8])
		{
			if (tr.name.Equals(Program.instance.PlayerID.ToString()) && tr.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				instance.victories++;
				finalPlayerId = Program.instance.PlayerID;
			}
			else
			{
				finalOpponentId = int.Parse(tr.name);
			}
		}
		if (victories >= 4)
		{
			data.Add(new Match
			{
				PlayerA = finalPlayerId,
				PlayerB = finalOpponentId
			});
		}
	}

	/// <summary>
	/// Swaps the play button for the continue button, the same swap GetMatch makes for the fourth
	/// match.
	/// </summary>
	public void Lost()
	{
		Program.instance.continueButton.SetActive(true);
		Program.instance.playMatchButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clock and scorer run side by side, so each goal card shows whatever minute the clock reads
	/// at that moment.
	/// </summary>
	public void StartMatch()
	{
		StartCoroutine(MatchTimer());
		StartCoroutine(MatchScorer());
		UIManager.instance.startMatchLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// displayTime gains 9 per real second, so the clock reads 45' after 5 s and about 90' at 10 s.
	/// The first frame at or past 10 s shows the finish label, and the loop ends once MatchTime
	/// exceeds 10.
	/// </summary>
	private IEnumerator MatchTimer()
	{
		while (MatchTime <= 10f)
		{
			MatchTime += Time.deltaTime;
			displayTime += 18f * Time.deltaTime / 2f;
			Timer.text = string.Empty + Mathf.RoundToInt(displayTime) + "'";
			if (MatchTime >= 10f)
			{
				FinishLabel.gameObject.SetActive(true);
				// The user's side is the one with an empty face URL: a loss greys it, a win greys
				// the opponent.
				if (lost)
				{
					if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
					{
						PlayerA.color = looseColor;
					}
					else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
					{
						PlayerB.color = looseColor;
					}
				}
				else if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
				{
					PlayerB.color = looseColor;
				}
				else if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
				{
					PlayerA.color = looseColor;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Reveals all of side A's goals before any of side B's, waiting 0.5-2 s between A's goals and
	/// 0.3-1.5 s between B's. A scorer for the user's side is a random start player from
	/// FutSummaryManager; an opponent's comes from ClubConverter.dataComputer, and if that lookup
	/// throws, a blank RoundData is shown.
	/// </summary>
	private IEnumerator MatchScorer()
	{
		while (displayScoreA < ScoreA)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
			RoundData scorer = new RoundData();
			if (PlayerA.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				scorer = FutSummaryManager.instance.startPlayers[UnityEngine.Random.Range(0, FutSummaryManager.instance.startPlayers.Count)];
			}
			else
			{
				try
				{
					scorer = ClubConverter.instance.dataComputer[UnityEngine.Random.Range(0, ClubConverter.instance.dataComputer.Length)];
				}
				catch
				{
				}
			}
			// An empty object is cloned into the opposite grid and its template destroyed, so each
			// goal adds one child to both grids.
			GameObject template = new GameObject("New");
			GameObject placeholder = UnityEngine.Object.Instantiate(template, base.transform.position, Quaternion.identity);
			UnityEngine.Object.Destroy(template);
			placeholder.transform.parent = GridPlayerB.transform;
			// The card prefab's children are read by index: 0 name, 1 rating, 2 position, 3 face
			// image, 4 nationality sprite, 5 club badge, 6 the minute-and-name line.
			GameObject scorerCard = UnityEngine.Object.Instantiate(Resources.Load("Players/MatchPlayerL"), base.transform.position, Quaternion.identity) as GameObject;
			scorerCard.transform.parent = GridPlayerA.transform;
			scorerCard.transform.localScale = Vector3.one;
			scorerCard.transform.GetChild(6).GetComponent<UILabel>().text = displayTime.ToString("f0") + "' " + HelperUnityEngine.instance.CorrectLastName(scorer);
			scorerCard.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(scorer.Card_Type);
			scorerCard.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(scorer);
			scorerCard.transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + scorer.Rating;
			scorerCard.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(scorer.Club_Position);
			StartCoroutine(scorerCard.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(scorer.Id));
			StartCoroutine(scorerCard.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(scorer.Club_Id));
			scorerCard.transform.GetChild(4).GetComponent<UISprite>().spriteName = scorer.Nationality;
			GridPlayerB.enabled = true;
			GridPlayerA.enabled = true;
			displayScoreA++;
			// Both objects are tracked so GetMatch can hide them at the next match.
			goalMakersList.Add(scorerCard);
			goalMakersList.Add(placeholder);
			UpdateScore();
		}
		while (displayScoreB < ScoreB)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 1.5f));
			RoundData scorer = new RoundData();
			if (PlayerB.GetComponent<PlayerClub>().playerFaceURL.Equals(string.Empty))
			{
				scorer = FutSummaryManager.instance.startPlayers[UnityEngine.Random.Range(0, FutSummaryManager.instance.startPlayers.Count)];
			}
			else
			{
				try
				{
					scorer = ClubConverter.instance.dataComputer[UnityEngine.Random.Range(0, ClubConverter.instance.dataComputer.Length)];
				}
				catch
				{
				}
			}
			GameObject template = new GameObject("nEw");
			GameObject placeholder = UnityEngine.Object.Instantiate(template, base.transform.position, Quaternion.identity);
			UnityEngine.Object.Destroy(template);
			placeholder.transform.parent = GridPlayerA.transform;
			GameObject scorerCard = UnityEngine.Object.Instantiate(Resources.Load("Players/MatchPlayerR"), base.transform.position, Quaternion.identity) as GameObject;
			scorerCard.transform.parent = GridPlayerB.transform;
			scorerCard.transform.localScale = Vector3.one;
			// Side B's line puts the minute after the name, mirroring side A's.
			scorerCard.transform.GetChild(6).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(scorer) + " " + displayTime.ToString("f0") + "'";
			scorerCard.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(scorer.Card_Type);
			scorerCard.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(scorer);
			scorerCard.transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + scorer.Rating;
			scorerCard.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(scorer.Club_Position);
			StartCoroutine(scorerCard.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(scorer.Id));
			StartCoroutine(scorerCard.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(scorer.Club_Id));
			scorerCard.transform.GetChild(4).GetComponent<UISprite>().spriteName = scorer.Nationality;
			GridPlayerB.enabled = true;
			GridPlayerA.enabled = true;
			displayScoreB++;
			goalMakersList.Add(scorerCard);
			goalMakersList.Add(placeholder);
			UpdateScore();
		}
	}

	private void UpdateScore()
	{
		ScoreALabel.text = string.Empty + displayScoreA;
		ScoreBLabel.text = string.Empty + displayScoreB;
	}

	/// <summary>
	/// Undoes the loser tint and zeroes the clock and both pairs of scores before each match.
	/// </summary>
	private void ResetStats()
	{
		PlayerA.color = new Color(1f, 1f, 1f, 1f);
		PlayerB.color = new Color(1f, 1f, 1f, 1f);
		ScoreA = 0;
		ScoreB = 0;
		displayScoreA = 0;
		displayScoreB = 0;
		MatchTime = 0f;
		displayTime = 0f;
		Timer.text = string.Empty + 0 + "'";
		PlayerA.GetComponent<PlayerClub>().playerFaceURL = string.Empty;
		PlayerB.GetComponent<PlayerClub>().playerFaceURL = string.Empty;
		UpdateScore();
	}
}
