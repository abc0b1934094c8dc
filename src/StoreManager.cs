/*
 * Store actions that grant coins to PlayerManager: a one-time reward for following a social page,
 * a reward for watching a video, and a tournament gift collected from a label. Each grant adds to
 * gold, saves and refreshes the player HUD.
 */
using System;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.Advertisements;

public class StoreManager : MonoBehaviour
{
	public UILabel playedDrafts;

	public static StoreManager instance;

	private void Start()
	{
		instance = this;
	}

	/// <summary>
	/// The first tap offers 100000 coins for following. Once PopOptions has set the flag, later
	/// taps only open the page. Twitter and Facebook below work the same way for 25000.
	/// </summary>
	public void Instagram()
	{
		if (!PlayerManager.instance.p.Instagram)
		{
			PopOptions("Instagram", "https://www.instagram.com/example_studio/", 100000);
		}
		else
		{
			OpenURL("https://www.instagram.com/example_studio/");
		}
	}

	public void Twitter()
	{
		if (!PlayerManager.instance.p.Twitter)
		{
			PopOptions("Twitter", "https://twitter.com/example_studio", 25000);
		}
		else
		{
			OpenURL("https://twitter.com/example_studio");
		}
	}

	public void Facebook()
	{
		if (!PlayerManager.instance.p.Facebook)
		{
			PopOptions("Facebook", "https://www.facebook.com/example_studio/", 25000);
		}
		else
		{
			OpenURL("https://www.facebook.com/example_studio/");
		}
	}

	public void RewardVideo()
	{
		ShowRewardedVideo();
	}

	private void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	public void StartTournamentGift()
	{
		MainMenyManager.instance.CloseStore();
		MainMenyManager.instance.EnterDraft();
	}

	/// <summary>
	/// Resets the tournament count, takes the collect tap off the label and pays 25000 coins. Load
	/// runs straight after Save to re-read the stored player state.
	/// </summary>
	public void CollectTournamentGift()
	{
		PlayerManager.instance.playedDrafts = 0;
		playedDrafts.text = "Play 5 tournaments to earn 25K coins!";
		playedDrafts.GetComponent<UIEventTrigger>().onClick.Clear();
		PlayerManager.instance.gold += 25000;
		PlayerManager.instance.Save();
		PlayerManager.instance.Load();
		UIManager.instance.UpdatePlayerHUD();
	}

	private void PopOptions(string social, string url, int coins)
	{
		// Coins are granted when OK is pressed. The matching flag, saved with them, stops the
		// button from offering them again.
		AndroidNativePopups.OpenAlertDialog("FREE COINS", "Follow us on " + social + " to earn " + coins + " coins?", "Cancel", "OK", delegate
		{
		}, delegate
		{
			OpenURL(url);
			PlayerManager.instance.gold += coins;
			// social is compared with the exact names the three callers pass; any other name pays
			// the coins without setting a flag.
			if (social.Equals("Instagram"))
			{
				PlayerManager.instance.p.Instagram = true;
			}
			else if (social.Equals("Twitter"))
			{
				PlayerManager.instance.p.Twitter = true;
			}
			else if (social.Equals("Facebook"))
			{
				PlayerManager.instance.p.Facebook = true;
			}
			PlayerManager.instance.Save();
			UIManager.instance.UpdatePlayerHUD();
		});
	}

	/// <summary>
	/// The result arrives later through HandleShowResult, which pays 100000 coins only when the
	/// video was watched to the end; skipped or failed views pay nothing.
	/// </summary>
	private void ShowRewardedVideo()
	{
		ShowOptions showOptions = new ShowOptions();
		showOptions.resultCallback = HandleShowResult;
		Advertisement.Show("rewardedVideo", showOptions);
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			PlayerManager.instance.gold += 100000;
			PlayerManager.instance.Save();
			UIManager.instance.UpdatePlayerHUD();
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
}
