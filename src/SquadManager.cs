/*
 * Runs the squad-building challenges. A fixed set of challenges is registered at start, each shown
 * as a clickable tile, and their finished flags are restored from an XML file in the persistent
 * data path. Clicking a tile clears the previous draft and builds formation 0, map 0 and the
 * requirement labels. Clicking a slot records activePosition, and SetPlayerSlot then places a card
 * there, scores its position chemistry, draws link lines and refreshes team chemistry and rating.
 * squadList and dataList hold the placed card objects and their RoundData side by side, and
 * SetLine reads them by the same index. Submit checks the current challenge's limits; a pass marks
 * the challenge finished, saves it, plays the reward animation and lets ContinueToReward pay gold
 * and open a pack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class SquadManager : MonoBehaviour
{
	/// <summary>
	/// Singleton assigned in Awake. Other classes reach the manager through it, and SetPlayerSlot
	/// clears activePosition through it.
	/// </summary>
	public static SquadManager instance;

	public UIGrid squad_grid;

	public UIGrid req_grid;

	public GameObject req;

	public GameObject challenge_item;

	/// <summary>
	/// Slot objects of the current formation clone, filled by LoadFormation. Each slot's name is
	/// the position key that MyCards, SetPlayerSlot and the placed card objects all share.
	/// </summary>
	public List<GameObject> formationList = new List<GameObject>();

	public List<Challenge> challenges = new List<Challenge>();

	/// <summary>
	/// Placed card objects, each named after its slot. SetLine reads squadList[i] together with
	/// dataList[i], so the two lists are appended and reordered in step.
	/// </summary>
	public List<GameObject> squadList = new List<GameObject>();

	/// <summary>
	/// RoundData of the cards that count toward the squad. Chemistry, rating and Submit all read
	/// this list.
	/// </summary>
	public List<RoundData> dataList = new List<RoundData>();

	[HideInInspector]
	public List<GameObject> deleteList = new List<GameObject>();

	/// <summary>
	/// Requirement labels for the current challenge. They are hidden and cleared on the next
	/// LoadDraft.
	/// </summary>
	private List<GameObject> requireList = new List<GameObject>();

	/// <summary>
	/// Challenge tiles in registration order. Index i is the tile for challenges[i].
	/// </summary>
	private List<GameObject> challengeList = new List<GameObject>();

	public GameObject rewardWindow;

	public UISprite challengeSprite;

	public UISprite finishSprite;

	public UILabel finishLabel;

	public GameObject rewardButtons;

	/// <summary>
	/// Slot waiting for a card. It is set by MyCards, MyCardsSwitch or SetActivePosition, read by
	/// SetPlayerSlot, and reset to empty after each placement attempt.
	/// </summary>
	public string activePosition;

	public UISprite chemistryFill;

	public UISprite starFill;

	public UILabel ratingLabel;

	public UILabel chemistryLabel;

	/// <summary>
	/// Card taken out of dataList by MyCardsSwitch and kept so BackWithActiveDataSet can put it
	/// back. It is null when no switch is pending.
	/// </summary>
	public RoundData activeData;

	[HideInInspector]
	public bool inActiveSquadBuilding;

	/// <summary>
	/// Formation and map instances of the current draft. LoadDraft hides them and nulls them before
	/// building new ones.
	/// </summary>
	private Transform formationClone;

	private Transform mapClone;

	/// <summary>
	/// Set by LoadDraft and read by Submit, so a draft must have been opened before Submit runs.
	/// </summary>
	private Challenge currentChallenge;

	/// <summary>
	/// Generated once per draft in LoadDraft and stamped on every card placed in that draft.
	/// </summary>
	private string teamID;

	/// <summary>
	/// Team chemistry after Chemistry caps it at 100.
	/// </summary>
	private int team_chem;

	/// <summary>
	/// Average rating produced by integer division in SetRating.
	/// </summary>
	private int team_rating;

	private int ratingTot;

	/// <summary>
	/// Raw chemistry sum before it is capped.
	/// </summary>
	private int total;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		// Challenges are registered in this fixed order, and index i in challenges always pairs
		// with index i in challengeList. Load copies the saved flags by index, so the
		// saved file is read back on the assumption that its entries come in this same order. New
		// challenges should therefore be added at the end.
		Create_Squad_Challenge_Visual("STARTING XI", "Exchange a squad with +80 team chemistry for a Gold Players Pack.", "Gold", "goldpack", 0, "XIChallenge", "kasjdkjas", new string[2] { " - Min. Team Chemistry : 80", " - Number of Players in the Squad : 11" }, 0, 80, 11, 11, 11, -1, -1, use_different: false, "goldpack", "OpenGoldPackRegular");
		Create_Squad_Challenge_Visual("THE PUZZLER", "Exchange a squad with Three Nations and Two Leagues.", "Gold", "goldpack", 10000, "THE PUZZLER", "kajskaslj", new string[7] { " - Players from different Leagues: Exactly 2", " - Max 6 Players from the same League", " - Players from different Nations: Exactly 3", " - Max 4 Players from the same Nation", " - Min. Team Rating: 77", " - Min. Team Chemistry: 100", " - Number of Players in the Squad: 11" }, 77, 100, 11, 4, 6, 3, 2, use_different: true, "goldpack", "OpenGoldPackRegular");
		Create_Squad_Challenge_Visual("INTERMEDIATE", "Exchange a squad with Five Nations and Three Leagues.", "Rare Gold", "goldpack", 15000, "INTERMEDIATE", "ksajdkjasdl", new string[7] { " - Players from different Leagues: Exactly 3", " - Max 4 Players from the same League", " - Players from different Nations: Exactly 5", " - Max 3 Players from the same Nation", " - Min. Team Rating: 78", " - Min. Team Chemistry: 100", " - Number of Players in the Squad: 11" }, 78, 100, 11, 3, 4, 5, 3, use_different: false, "goldpack", "OpenGoldPremiumPackRegular");
		Create_Squad_Challenge_Visual("TOUGH", "Exchange a squad with Six Nations and Six Leagues.", "Gold Premium", "goldpack", 25000, "TOUGH", "sakljdkajs", new string[7] { " - Players from different Leagues: Exactly 6", " - Max 2 Players from the same League", " - Players from different Nations: Exactly 6", " - Max 2 Players from the same Nation", " - Min. Team Rating: 80", " - Min. Team Chemistry: 89", " - Number of Players in the Squad: 11" }, 80, 89, 11, 2, 2, 6, 6, use_different: false, "goldpack", "OpenGoldPremiumPackRegular");
		Create_Squad_Challenge_Visual("HYBRID MASTER", "Exchange a squad with Nine Nations and Seven Leagues to become the Hybrid Master.", "Special", "silverpack", 50000, "HYBRID MASTER", "ajdiuqiouf", new string[5] { " - Players from different Leagues: Exactly 7", " - Players from different Nations: Exactly 9", " - Min. Team Rating: 82", " - Min. Team Chemistry: 86", " - Number of Players in the Squad: 11" }, 82, 86, 11, 11, 11, 9, 7, use_different: true, "silverpack", "OpenLegendRegular");
		// Loading runs after every tile exists, because Load writes the saved flags by index into
		// challenges and challengeList.
		try
		{
			Load();
		}
		catch (Exception)
		{
		}
		// Child 3 of a tile is its finished marker. Turning off the BoxCollider stops the tile
		// from taking clicks, so a finished challenge cannot be opened again.
		for (int i = 0; i < challenges.Count; i++)
		{
			if (challenges[i].Finished)
			{
				challengeList[i].transform.GetChild(3).gameObject.SetActive(value: true);
				challengeList[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Builds one clickable challenge tile under squad_grid and a matching Challenge record.
	/// Clicking the tile calls LoadDraft with this exact Challenge instance, bound through the
	/// EventDelegate parameter. A value of -1 for both different_nations and different_leagues
	/// means Submit skips the distinct-count checks.
	/// </summary>
	public void Create_Squad_Challenge_Visual(string name, string description, string reward_pack, string reward_spriteName, int gold, string sprite_name, string id, string[] requirements, int min_rating, int min_chemistry, int players_in_squad, int max_nation_same, int max_league_same, int different_nations, int different_leagues, bool use_different, string pack_sprite_name, string pack_id_func)
	{
		// AddChild clones the challenge_item template under the grid. The child indexes used below
		// follow that template's hierarchy, so reordering its children breaks these lookups.
		GameObject gameObject = NGUITools.AddChild(squad_grid.gameObject, challenge_item);
		gameObject.name = name;
		gameObject.transform.GetChild(0).GetComponent<UISprite>().spriteName = sprite_name;
		gameObject.transform.transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
			.text = name;
		gameObject.transform.transform.GetChild(1).GetChild(1).transform.GetChild(0)
			.GetComponent<UILabel>()
			.text = description;
		// "D0" prints the whole number with no padding; for example, 15000 becomes "15000".
		gameObject.transform.transform.GetChild(1).GetChild(2).transform.GetChild(1)
			.GetComponent<UILabel>()
			.text = string.Empty + gold.ToString("D0");
		gameObject.transform.transform.GetChild(1).GetChild(2).transform.GetChild(2)
			.GetComponent<UILabel>()
			.text = string.Empty + reward_pack;
		// Only the "Special" reward gets its icon tinted. Other icons keep the template's color.
		if (reward_pack.Equals("Special"))
		{
			gameObject.transform.transform.GetChild(1).GetChild(2).transform.GetChild(3)
				.GetComponent<UISprite>()
				.color = HelperUnityEngine.instance.HexToColor("C235FF");
		}
		gameObject.transform.transform.GetChild(1).GetChild(2).transform.GetChild(3)
			.GetComponent<UISprite>()
			.spriteName = reward_spriteName;
		gameObject.transform.GetChild(0).GetComponent<UISprite>().width = 150;
		gameObject.transform.GetChild(0).GetComponent<UISprite>().height = 150;
		NGUITools.SetActive(gameObject, state: true);
		// challengeList grows in the same call that adds to challenges below, which keeps the two
		// lists index-paired.
		challengeList.Add(gameObject);
		squad_grid.enabled = true;
		Challenge challenge = new Challenge();
		challenge.id = id;
		challenge.RequirementsInfo = requirements;
		challenge.min_TeamRating = min_rating;
		challenge.min_TeamChemistry = min_chemistry;
		challenge.players_in_squad = players_in_squad;
		challenge.max_nation_same = max_nation_same;
		challenge.max_league_same = max_league_same;
		challenge.different_nations = different_nations;
		challenge.different_league = different_leagues;
		challenge.use_different = use_different;
		challenge.gold_reward = gold;
		challenge.packType = reward_pack;
		challenge.sprite_name = sprite_name;
		challenge.pack_sprite_name = pack_sprite_name;
		challenge.pack_id_func = pack_id_func;
		challenges.Add(challenge);
		// EventDelegate binds the method by its name string, so renaming LoadDraft breaks every
		// tile without an error. The Challenge object itself is stored as the click parameter.
		EventDelegate eventDelegate = new EventDelegate(this, "LoadDraft");
		eventDelegate.parameters[0].value = challenge;
		EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, eventDelegate);
	}

	/// <summary>
	/// Resets every piece of the previous draft, then opens a fresh squad for challenge. Old UI objects
	/// are moved under UIRoot and hidden, not destroyed. Nothing happens unless at least 11 cards
	/// are saved, because the draft needs a full eleven.
	/// </summary>
	public void LoadDraft(Challenge challenge)
	{
		// The number of saved cards is the only gate. Below 11, the pop-up is the only thing that
		// happens.
		if (SaveLoadCards.instance.cardToSave.Count >= 11)
		{
			// This runs before the teardown. SetPlayerSlot later removes each placed card from
			// FilterManager.instance.data.
			FilterManager.instance.Load_PlayerData();
			// Requirement labels and placed cards from the previous draft are moved under UIRoot
			// and hidden before their lists are cleared.
			for (int i = 0; i < requireList.Count; i++)
			{
				requireList[i].transform.parent = Manager.instance.UIRoot.transform;
				requireList[i].SetActive(value: false);
			}
			requireList.Clear();
			for (int j = 0; j < squadList.Count; j++)
			{
				squadList[j].transform.parent = Manager.instance.UIRoot.transform;
				squadList[j].SetActive(value: false);
			}
			squadList.Clear();
			formationList.Clear();
			for (int k = 0; k < formationList.Count; k++)
			{
				formationList[k].transform.parent = Manager.instance.UIRoot.transform;
				formationList[k].SetActive(value: false);
			}
			// Nulling the old clones lets LoadFormation and InitMap store the new ones.
			if (formationClone != null)
			{
				formationClone.transform.parent = Manager.instance.UIRoot.transform;
				formationClone.gameObject.SetActive(value: false);
				formationClone = null;
			}
			if (mapClone != null)
			{
				mapClone.transform.parent = Manager.instance.UIRoot.transform;
				mapClone.gameObject.SetActive(value: false);
				mapClone = null;
			}
			// With dataList empty and both team values zeroed, the two calls below set the HUD
			// labels and fills to 0.
			dataList.Clear();
			team_rating = 0;
			team_chem = 0;
			SetChemistryTempData();
			SetRating();
			MainMenyManager.instance.OpenSquadDraft();
			// The ID is generated before any card is placed, so every card in this draft gets the
			// same teamID.
			teamID = Manager.instance.generateID();
			for (int l = 0; l < challenge.RequirementsInfo.Length; l++)
			{
				GameObject gameObject = NGUITools.AddChild(req_grid.gameObject, req);
				gameObject.GetComponent<UILabel>().text = challenge.RequirementsInfo[l];
				NGUITools.SetActive(gameObject, state: true);
				req_grid.enabled = true;
				requireList.Add(gameObject);
			}
			// LoadFormation(0) and InitMap(0) always build the first formation and map. That
			// matches the map index 0 that SetPlayerSlot and SetLine pass to MapManager.
			currentChallenge = challenge;
			inActiveSquadBuilding = true;
			LoadFormation(0);
			InitMap(0);
		}
		else
		{
			OptionsManager.instance.PopUp(string.Empty, "You need to have atleast 11 players saved. Enter a draft or open some packs.");
		}
	}

	/// <summary>
	/// Instantiates formationsPrefab[index] under the squad draft panel. Each direct child is a
	/// slot, and clicking it calls MyCards with that slot's name. Every slot is added to
	/// formationList so SetPlayerSlot can find it by name.
	/// </summary>
	private void LoadFormation(int index)
	{
		Transform parent = MainMenyManager.instance.squadDraft.transform;
		GameObject gameObject = UnityEngine.Object.Instantiate(Manager.instance.formationsPrefab[index], new Vector3(0f, -0.1f, 0f), Quaternion.identity);
		gameObject.transform.parent = parent;
		// Resetting the local scale after reparenting keeps the clone at unit size inside the
		// panel.
		gameObject.transform.localScale = Vector3.one;
		formationClone = gameObject.transform;
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			EventDelegate eventDelegate = new EventDelegate(this, "MyCards");
			eventDelegate.parameters[0].value = gameObject.transform.GetChild(i).name;
			EventDelegate.Set(gameObject.transform.GetChild(i).GetComponent<UIEventTrigger>().onClick, eventDelegate);
			formationList.Add(gameObject.transform.GetChild(i).gameObject);
		}
		NGUITools.SetActive(gameObject, state: true);
	}

	/// <summary>
	/// Stores the clicked slot and opens the card list. The next SetPlayerSlot places its card into
	/// this slot.
	/// </summary>
	public void MyCards(string position)
	{
		activePosition = position;
		MainMenyManager.instance.MyCardsFromSquadDraft();
		FilterManager.instance.Reset();
	}

	/// <summary>
	/// Bound to a placed card's click. Its data leaves dataList at once, so it stops counting
	/// toward the team. It stays out until SetPlayerSlot places a card or BackWithActiveDataSet
	/// restores it.
	/// </summary>
	public void MyCardsSwitch(string position, RoundData data)
	{
		activePosition = position;
		dataList.Remove(data);
		FilterManager.instance.Reset();
		MainMenyManager.instance.MyCardsFromSquadDraft();
		activeData = data;
	}

	/// <summary>
	/// Undoes the removal done in MyCardsSwitch when no replacement is picked. The card's object
	/// moves to the end of squadList as its data moves to the end of dataList, so SetLine still
	/// pairs squadList[i] with dataList[i].
	/// </summary>
	public void BackWithActiveDataSet()
	{
		if (activeData != null)
		{
			dataList.Add(activeData);
			// The card object is found by the name SetPlayerSlot gave it, which equals
			// Computer_Position.
			GameObject card = squadList.Find(s => s.name == activeData.Computer_Position);
			squadList.Remove(card);
			squadList.Add(card);
		}
		activeData = null;
	}

	/// <summary>
	/// Instantiates map[index] under the squad draft panel. SetLine looks in this clone for a child
	/// named after a slot, then for that child's children named after linked slots.
	/// </summary>
	public void InitMap(int index)
	{
		Transform parent = MainMenyManager.instance.squadDraft.transform;
		GameObject gameObject = UnityEngine.Object.Instantiate(MapManager.instance.map[index], new Vector3(0f, -0.1f, 0f), Quaternion.identity);
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = Vector3.one;
		mapClone = gameObject.transform;
	}

	public void SetPlayerSlot(RoundData data)
	{
		try
		{
			// The whole placement runs inside a try. Any exception skips the rest, including the
			// HUD refresh, but activePosition is still cleared afterwards.
			Transform parent = formationClone.transform;
			for (int i = 0; i < formationList.Count; i++)
			{
				// Only the slot whose name equals activePosition receives the card. If no slot
				// matches, nothing is placed.
				if (formationList[i].name.Equals(activePosition))
				{
					// The card prefab is loaded from Resources and placed at the slot's position
					// under the formation clone. Children 0–5 hold name, rating, position, photo,
					// nation flag and club badge.
					GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Players/player"), formationList[i].transform.position, Quaternion.identity) as GameObject;
					gameObject.transform.parent = parent;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data);
					gameObject.transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + data.Rating;
					gameObject.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data.Club_Position);
					// The name label's color is chosen by card type. The rating and position
					// colors are chosen separately below, so "Gold Inform" and "Hero" tint only
					// the name.
					if (data.Card_Type == "Gold Inform" || data.Card_Type == "OTW")
					{
						gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data.Card_Type == "Hero")
					{
						gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
					}
					else if (data.Card_Type == "SBC")
					{
						gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data.Card_Type == "Scream")
					{
						gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
					}
					else
					{
						gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}
					if (data.Card_Type == "OTW")
					{
						gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
						gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data.Card_Type == "SBC")
					{
						gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
						gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data.Card_Type == "Scream")
					{
						gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
						gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
					}
					else
					{
						gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
						gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}
					// Photo and club badge load in coroutines run by this manager, so they can
					// appear after the card is shown.
					StartCoroutine(gameObject.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data.Id));
					StartCoroutine(gameObject.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data.Club_Id));
					gameObject.transform.GetChild(4).GetComponent<UISprite>().spriteName = data.Nationality;
					gameObject.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data.Card_Type);
					// The slot name becomes both the object's name and Computer_Position. These
					// are the keys used by squadList lookups, BackWithActiveDataSet and
					// GetChemistry.
					gameObject.name = activePosition;
					data.Computer_Position = activePosition;
					data.Sub = false;
					// Chemistry starts at 3 and is adjusted below according to how well the card
					// fits the slot.
					data.Chemistry = 3;
					data.teamID = teamID;
					data.mapIndex = 0;
					// PossibleMatches uses map 0, the same map InitMap(0) built.
					data.PossibleMatch = MapManager.instance.PossibleMatches(data, 0).Length;
					data.possiblePostions = HelperUnityEngine.instance.SetPossiblePositions(formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text);
					// If the slot already holds a card, the old object is hidden and removed, and
					// the new one is appended. This leaves at most one object per slot name.
					if (squadList.Any((GameObject item) => item.name == gameObject.name))
					{
						int index = squadList.FindIndex((GameObject items) => items.name == gameObject.name);
						squadList[index].SetActive(value: false);
						squadList.RemoveAt(index);
						squadList.Add(gameObject);
					}
					else
					{
						squadList.Add(gameObject);
					}
					// If a card with the same Id is already in dataList, it is only moved to the
					// end, and no lines are drawn. A new card has its lines drawn first, while
					// dataList does not yet hold it. It is then added and removed from the
					// filter's list so it cannot be picked twice.
					if (dataList.Any((RoundData item) => item.Id == data.Id))
					{
						int dataIndex = dataList.FindIndex((RoundData items) => items.Id == data.Id);
						dataList.RemoveAt(dataIndex);
						dataList.Add(data);
						Debug.Log("Contains data");
					}
					else
					{
						SetLine(activePosition, data);
						dataList.Add(data);
						FilterManager.instance.data.Remove(data);
					}
					// A placed card ends a switch: back has nothing to restore.
					activeData = null;
					string slotPosition = formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>()
						.text;
					// Worked case: a card whose corrected club position equals the slot label "CB"
					// gets a green label and 3 + 1 = 4 chemistry.
					if (HelperUnityEngine.instance.CorrectPosition(data.Club_Position).Equals(slotPosition))
					{
						formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>()
							.color = Color.green;
						data.Chemistry++;
						data.OutOfPosition = false;
						data.TotalyOutOfPosition = false;
						data.InPoisiton = true;
					}
					else
					{
						// Worked case: possiblePostions ["CB", "LB"] with Club_Position "LB". When
						// j = 0 there is no match, so chemistry becomes 2 and the card is marked
						// totally out of position. When j = 1 it matches, so chemistry becomes 3,
						// the card is marked out of position, and the loop stops. With an empty
						// array the loop never runs, so chemistry stays 3 and the flags are left
						// as they were.
						for (int j = 0; j < data.possiblePostions.Length; j++)
						{
							if (data.possiblePostions[j].Equals(data.Club_Position))
							{
								formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>()
									.color = new Color(1f, 0.92f, 0.016f, 1f);
								data.Chemistry = 3;
								data.OutOfPosition = true;
								data.TotalyOutOfPosition = false;
								data.InPoisiton = false;
								break;
							}
							formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>()
								.color = HelperUnityEngine.instance.HexToColor("FF3636");
							data.Chemistry = 2;
							data.OutOfPosition = false;
							data.TotalyOutOfPosition = true;
							data.InPoisiton = false;
						}
					}
					// Orange and Green are zeroed on every card before GetChemistry re-evaluates
					// each one against the full list. This keeps counts from the earlier layout
					// from carrying over.
					foreach (RoundData cardData in dataList)
					{
						cardData.Orange = 0;
						cardData.Green = 0;
						MapManager.instance.GetChemistry(cardData.Computer_Position, cardData, dataList);
					}
					// Hiding the slot's sprite leaves only the card visible. Clicking the card now
					// calls MyCardsSwitch with this slot and this data.
					formationList[i].GetComponent<UISprite>().enabled = false;
					EventDelegate eventDelegate = new EventDelegate(this, "MyCardsSwitch");
					eventDelegate.parameters[0].value = activePosition;
					eventDelegate.parameters[1].value = data;
					EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, eventDelegate);
					break;
				}
			}
			// These run after the loop even when no slot matched, so the HUD always reflects the
			// current dataList.
			SetChemistryTempData();
			MainMenyManager.instance.SquadDraftFromMyCards();
			SetRating();
		}
		catch
		{
		}
		// Cleared even when placement failed inside the try.
		instance.activePosition = string.Empty;
	}

	/// <summary>
	/// Every failing check shows the same pop-up, and the settings panel is closed at the end
	/// whatever the outcome.
	/// </summary>
	public void Submit()
	{
		if (dataList.Count == currentChallenge.players_in_squad)
		{
			if (team_rating >= currentChallenge.min_TeamRating)
			{
				if (team_chem >= currentChallenge.min_TeamChemistry)
				{
					// Groups the squad by nationality, largest group first, so the per-nation cap
					// is tested against the largest nation's count.
					var nationGroups = from a in (from x in dataList
							group x by x.Nationality into g
							select new { g, count = g.Count() }).OrderByDescending(a => a.count)
						select new { a.g.Key, Count = a.count, Value = a.g.First().Nationality };
					// The loop leaves after its first pass. Since groups are sorted largest first,
					// only the biggest nation group is compared with max_nation_same; the league
					// loop works the same way. Example: five Spanish players against a cap of 4
					// fails here.
					foreach (var nationGroup in nationGroups)
					{
						if (nationGroup.Count <= currentChallenge.max_nation_same)
						{
							var leagueGroups = from a in (from z in dataList
									group z by z.League into w
									select new { w, count = w.Count() }).OrderByDescending(a => a.count)
								select new { a.w.Key, Count = a.count, Value = a.w.First().League };
							foreach (var leagueGroup in leagueGroups)
							{
								if (leagueGroup.Count <= currentChallenge.max_league_same)
								{
									// When both values are -1, the exact distinct counts are
									// skipped. A challenge that also sets both caps to 11 then
									// depends only on size, rating and chemistry.
									if (currentChallenge.different_league == -1 && currentChallenge.different_nations == -1)
									{
										currentChallenge.Finished = true;
										MainMenyManager.instance.CloseSquadDraft();
										StartCoroutine(OpenFinish(currentChallenge));
										Save();
										break;
									}
									// Distinct counts must match exactly. With different_league 2
									// and different_nations 3, a squad from 3 leagues fails even
									// if every cap is met.
									if (dataList.Select((RoundData card) => card.League).Distinct().Count() == currentChallenge.different_league)
									{
										if (dataList.Select((RoundData card) => card.Nationality).Distinct().Count() == currentChallenge.different_nations)
										{
											// Finished is set on the shared Challenge instance.
											// That instance is both the tile's bound parameter and
											// the entry Save writes out.
											currentChallenge.Finished = true;
											MainMenyManager.instance.CloseSquadDraft();
											StartCoroutine(OpenFinish(currentChallenge));
											Save();
											break;
										}
										OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
									}
									else
									{
										OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
									}
								}
								else
								{
									OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
								}
								break;
							}
						}
						else
						{
							OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
						}
						break;
					}
				}
				else
				{
					OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
				}
			}
			else
			{
				OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
			}
		}
		else
		{
			OptionsManager.instance.PopUp(string.Empty, "Your squad hasn't met all requirements.");
		}
		UIManager.instance.CloseSettingsSquadBuilding();
	}

	/// <summary>
	/// Reward sequence: wait 0.5 s, fade the window in, then bring in the challenge sprite, finish
	/// sprite and finish label 0.5 s apart. The buttons appear about 2.5 s after the start.
	/// </summary>
	private IEnumerator OpenFinish(Challenge c)
	{
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(rewardWindow, 0.5f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		challengeSprite.spriteName = c.sprite_name;
		TweenScale.Begin(challengeSprite.gameObject, 0.5f, Vector3.one);
		TweenAlpha.Begin(challengeSprite.gameObject, 0.5f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		TweenScale.Begin(finishSprite.gameObject, 0.5f, Vector3.one);
		TweenAlpha.Begin(finishSprite.gameObject, 0.5f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		TweenScale.Begin(finishLabel.gameObject, 0.5f, Vector3.one);
		TweenAlpha.Begin(finishLabel.gameObject, 0.5f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		rewardButtons.SetActive(value: true);
		// The continue button is bound only at the end, with the finished challenge as its
		// parameter. ContinueToReward is found by its name string.
		EventDelegate del = new EventDelegate(this, "ContinueToReward");
		del.parameters[0].value = c;
		EventDelegate.Set(rewardButtons.transform.GetChild(1).GetComponent<UIEventTrigger>().onClick, del);
	}

	/// <summary>
	/// Gold is added and saved only when gold_reward is positive. The pack page is then opened for
	/// the challenge's pack sprite and function names.
	/// </summary>
	private void ContinueToReward(Challenge c)
	{
		if (c.gold_reward > 0)
		{
			PlayerManager.instance.gold += c.gold_reward;
			PlayerManager.instance.Save();
			UIManager.instance.UpdatePlayerHUD();
		}
		MainMenyManager.instance.OpenPacksPageFromShop();
		PackManager.instance.GetPack_Shop(c.pack_sprite_name, c.pack_id_func);
		MainMenyManager.instance.ContinueToRewardFromSquadBuilding();
		// Returns every reward visual to scale 3 and alpha 0. OpenFinish tweens from that state to
		// scale 1 and alpha 1 the next time a challenge is finished.
		TweenAlpha.Begin(rewardWindow, 0.5f, 0f, 0f);
		challengeSprite.spriteName = string.Empty;
		TweenScale.Begin(challengeSprite.gameObject, 0.5f, new Vector3(3f, 3f, 3f));
		TweenAlpha.Begin(challengeSprite.gameObject, 0.5f, 0f, 0f);
		TweenScale.Begin(finishSprite.gameObject, 0.5f, new Vector3(3f, 3f, 3f));
		TweenAlpha.Begin(finishSprite.gameObject, 0.5f, 0f, 0f);
		TweenScale.Begin(finishLabel.gameObject, 0.5f, new Vector3(3f, 3f, 3f));
		TweenAlpha.Begin(finishLabel.gameObject, 0.5f, 0f, 0f);
		rewardButtons.SetActive(value: false);
	}

	/// <summary>
	/// For each placed card whose slot name appears in data's possible matches, finds the line
	/// object under mapClone at position/thatSlot and colors it. Because squadList[i] and
	/// dataList[i] are read as one card, the two lists must stay in the same order.
	/// </summary>
	public void SetLine(string position, RoundData data)
	{
		for (int i = 0; i < squadList.Count; i++)
		{
			for (int j = 0; j < MapManager.instance.PossibleMatches(data, 0).Length; j++)
			{
				if (squadList[i].name.Equals(MapManager.instance.PossibleMatches(data, 0)[j]))
				{
					foreach (Transform item in mapClone)
					{
						if (item.name.Equals(position))
						{
							try
							{
								// Each line is raised to depth -1, then colored by how many of
								// nation, league and club the two cards share. One shared value
								// gives the first color and two give 7BFF00; none gives B00808. If
								// either card is in "Legends", league is ignored and the line
								// never gets B00808. Any exception, such as a missing child or an
								// index not yet in dataList, is swallowed, so the remaining lines
								// are still drawn.
								item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().depth = -1;
								if ((dataList[i].League.Equals("Legends") || data.League.Equals("Legends")) ? true : false)
								{
									item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);
									if (dataList[i].Nationality.CompareTo(data.Nationality) == 0)
									{
										item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
									else if (dataList[i].Club.CompareTo(data.Club) == 0)
									{
										item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else if (dataList[i].Nationality.CompareTo(data.Nationality) == 0)
								{
									item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);
									if (dataList[i].Club.CompareTo(data.Club) == 0 || dataList[i].League.CompareTo(data.League) == 0)
									{
										item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else if (dataList[i].League.CompareTo(data.League) == 0)
								{
									item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);
									if (dataList[i].Club.CompareTo(data.Club) == 0 || dataList[i].Nationality.CompareTo(data.Nationality) == 0)
									{
										item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else if (dataList[i].Club.CompareTo(data.Club) == 0)
								{
									item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);
									if (dataList[i].Nationality.CompareTo(data.Nationality) == 0)
									{
										item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else
								{
									item.transform.Find(MapManager.instance.PossibleMatches(data, 0)[j]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("B00808");
								}
							}
							catch
							{
							}
						}
					}
				}
			}
		}
	}

	public void SetActivePosition(string activePos)
	{
		activePosition = activePos;
	}

	/// <summary>
	/// Sums Chemistry over non-sub cards and caps the result through Chemistry. For example, eleven
	/// cards at 4 give 44, and a sum of 104 becomes 100.
	/// </summary>
	public void SetChemistryTempData()
	{
		total = 0;
		for (int i = 0; i < dataList.Count; i++)
		{
			if (!dataList[i].Sub)
			{
				total += dataList[i].Chemistry;
			}
		}
		team_chem = Chemistry(total);
		UpdateHUD();
		UpdateHUDFill(team_chem);
	}

	/// <summary>
	/// Rating is summed over non-sub cards but divided by the count of every card in dataList. For
	/// example, eleven cards totalling 858 give 858 / 11 = 78, since integer division drops the
	/// remainder. An empty list skips the division and stays 0.
	/// </summary>
	public void SetRating()
	{
		team_rating = 0;
		for (int i = 0; i < dataList.Count; i++)
		{
			if (!dataList[i].Sub)
			{
				team_rating += dataList[i].Rating;
			}
		}
		if (dataList.Count > 0)
		{
			team_rating /= dataList.Count;
		}
		UpdateHUD();
		UpdateHUDFillStar(team_rating);
	}

	private void UpdateHUD()
	{
		ratingLabel.text = string.Empty + team_rating;
		chemistryLabel.text = string.Empty + team_chem;
	}

	/// <summary>
	/// Maps 0–100 onto a fill of 0–1; for example, 86 gives 0.86.
	/// </summary>
	private void UpdateHUDFill(float chemistry)
	{
		chemistry /= 100f;
		chemistryFill.fillAmount = chemistry;
	}

	private void UpdateHUDFillStar(float rating)
	{
		rating /= 100f;
		starFill.fillAmount = rating;
	}

	/// <summary>
	/// Values above 100 become 100. Any other value, including a negative one, is returned
	/// unchanged.
	/// </summary>
	public int Chemistry(int chem)
	{
		if (chem > 100)
		{
			chem = 100;
		}
		else
		{
			return chem;
		}
		return chem;
	}

	/// <summary>
	/// The saved Finished flags are copied onto the challenges with the same index (the tiles are
	/// bound to those), and then onto the tiles.
	/// </summary>
	public void Load()
	{
		try
		{
			List<Challenge> saved = GenericDeSerialize<Challenge>();
			// If the file has more entries than challenges, the indexer throws and the catch ends
			// the copy. If it has fewer, the remaining flags stay as they are.
			for (int i = 0; i < saved.Count; i++) challenges[i].Finished = saved[i].Finished;
		}
		catch (Exception)
		{
		}
		for (int i = 0; i < challenges.Count; i++)
		{
			if (challenges[i].Finished)
			{
				challengeList[i].transform.GetChild(3).gameObject.SetActive(value: true);
				challengeList[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Writes every challenge, then reloads so the tile of a challenge just finished gets its
	/// marker and stops taking clicks.
	/// </summary>
	private void Save()
	{
		Serialize<Challenge>(challenges);
		Load();
	}

	/// <summary>
	/// StreamWriter creates or overwrites the file, so each save replaces the whole list as XML.
	/// </summary>
	private void Serialize<T>(List<Challenge> list)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<T>));
		string path = Application.persistentDataPath + "/data_squad_challenge.txt";
		TextWriter textWriter = new StreamWriter(path);
		xmlSerializer.Serialize(textWriter, list);
		textWriter.Close();
	}

	/// <summary>
	/// StreamReader throws if the file is missing. The finally closes the reader even when
	/// Deserialize fails.
	/// </summary>
	private List<T> GenericDeSerialize<T>()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<T>));
		string path = Application.persistentDataPath + "/data_squad_challenge.txt";
		TextReader textReader = new StreamReader(path);
		try
		{
			return (List<T>)xmlSerializer.Deserialize(textReader);
		}
		finally
		{
			textReader.Close();
		}
	}
}
