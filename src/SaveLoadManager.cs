/*
 * Keeps saved drafts in an XML file under Application.persistentDataPath and shows them as a grid
 * of clickable entries. A draft is a set of RoundData records that share a teamID. Save and
 * SetDelete edit the in-memory dataToSave list, rewrite the whole file through Serialize, then
 * call Load, which reads the file back, groups the records with Separat and builds one grid entry
 * per draft. Clicking an entry calls GetSavedDraft. It removes the previous draft's views, then
 * builds formation, substitute, reserve and map views and colors the link lines with SetLine.
 * listData and the four active objects carry the open draft between these calls.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System;
using TheNextFlow.UnityPlugins;

/// <summary>
/// Holds arrays of the four record types under one serializable object.
/// </summary>
[Serializable]

public class GameData
{
	public RoundData[] allRoundData;
	public FaceData[] faceData;
	public ClubData[] clubData;
	public LeagueData[] leagueData;
}

/// <summary>
/// One player record in a draft. XmlSerializer writes every public field of it to the save file, so
/// renaming or retyping a field changes what existing files load into.
/// </summary>
[Serializable]

public class RoundData
{
	public string Id;
	public string League;
	public string Club_Id;
	public string Name;
	public string Nationality;
	public string Club;
	public string Club_Position;
	/// <summary>
	/// Load averages this over every record of a draft, substitutes included.
	/// </summary>
	public int Rating = 0;
	public string Card_Type;
	public string player_face_path;
	public float Price;

	/// <summary>
	/// Groups records into drafts. Save, SetDelete and Separat all key on it, and a draft's grid
	/// entry is named after it.
	/// </summary>
	public string teamID;
	/// <summary>
	/// Load sums this over the non-substitute records only, to form a draft's chemistry total.
	/// </summary>
	public int Chemistry = 3;
	/// <summary>
	/// Matched against the child object names of the formation, substitute and reserve prefabs.
	/// SetLine also uses it as the names of the line objects in the map.
	/// </summary>
	public string Computer_Position;
	/// <summary>
	/// LoadFormation overwrites this on each starter with the positions its formation slot allows.
	/// </summary>
	public string[] possiblePostions;

	public int PossibleMatch;
	public int Green;
	public int Orange;

	public bool TotalyOutOfPosition;
	public bool InPoisiton;
	public bool OutOfPosition;
	public bool ReadyToSwitch;
	/// <summary>
	/// A record with this set adds no chemistry in Load, and LoadFormation does not color a
	/// position label for it.
	/// </summary>
	public bool Sub;
	public int dups = 1;
	/// <summary>
	/// Set by Save. The first record of each group supplies the date shown on that draft's grid
	/// entry.
	/// </summary>
	public string Date_Added;
	/// <summary>
	/// The first record's value picks the formation prefab and the map when a draft is opened.
	/// SetLine passes each record's own value to PossibleMatches.
	/// </summary>
	public int mapIndex;
	public bool active_squad;

	public int Speed;
	public int Dribbling;
	public int Shot_Power;
	public int Stamina;
	public int Short_Pass;
	public int Strength;
}

[Serializable]

public class ClubData
{
	public string Name;
	public string url;
}

[Serializable]

public class FaceData
{
	public string Name;
	public string url;
}

[Serializable]

public class LeagueData
{
	public string League;
	public string[] Clubs;
}

public class SaveLoadManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. If several instances exist, the one that ran Awake last is the one referenced.
	/// </summary>
	public static SaveLoadManager instance;

	public UIGrid Draft_Grid;

	public GameObject savedDraftPrefab;

	public UILabel chemistry_label;
	public UILabel rating_label;

	public UISprite chemistry_sprite;
	public UISprite rating_sprite;

	/// <summary>
	/// The draft that is currently open, set by GetSavedDraft. Delete and SetLine read it, so
	/// neither works before a draft has been opened.
	/// </summary>
	public List<RoundData> listData;

	/// <summary>
	/// The drafts rebuilt by each Load: one inner list per teamID.
	/// </summary>
	List<List<RoundData>> savedFormations = new List<List<RoundData>>();

	/// <summary>
	/// The four views of the open draft, kept so the next GetSavedDraft can hide and destroy them
	/// and SetLine can search them.
	/// </summary>
	GameObject activeFormation;

	GameObject activeSub;
	GameObject activeRes;
	GameObject activeMap;

	/// <summary>
	/// Every record of every saved draft. After a successful Load it mirrors the file, and Save and
	/// SetDelete write it back as a whole.
	/// </summary>
	public List<RoundData> dataToSave = new List<RoundData>();

	/// <summary>
	/// The grid entries built by the last Load.
	/// </summary>
	List<GameObject> dataObjects = new List<GameObject>();

	void Awake()
	{
		instance = this;

		// Load catches its own reading and building errors. Anything that still escapes it is
		// ignored here, so instance is set either way.
		try
		{
			Load();
		}
		catch { }
	}

	/// <summary>
	/// Writes an empty list to the file. dataToSave and the grid keep their contents until the next
	/// Load.
	/// </summary>
	public void ResetSavings()
	{
		Serialize<RoundData>(new List<RoundData>());
	}

	public void Save()
	{
		// A draft saved before is replaced: its earlier records (same teamID) are dropped first.
		dataToSave.RemoveAll(d => PlayerComparasion.instance.dataList.Any(c => c.teamID == d.teamID));
		for (int i = 0; i < PlayerComparasion.instance.dataList.Count; i++)
		{
			// Records are added by reference, so this stamp also lands on PlayerComparasion's own
			// objects. "G" follows the device culture's general date and time pattern.
			PlayerComparasion.instance.dataList[i].Date_Added = DateTime.Now.ToString("G");
			dataToSave.Add(PlayerComparasion.instance.dataList[i]);
		}

		// dataToSave holds every saved draft, and the whole list is rewritten to the file each
		// time. Load then rebuilds the on-screen list from the file.
		Serialize<RoundData>(dataToSave);

		Load();
	}

	public void Load()
	{
		try
		{
			// Old entries are moved under the UI root and hidden rather than destroyed, so they
			// stop being children of the grid before new entries are added.
			for (int i = 0; i < dataObjects.Count; i++)
			{
				dataObjects[i].transform.parent = Manager.instance.UIRoot.transform;
				dataObjects[i].SetActive(false);
			}

			dataObjects.Clear();

			// A missing file makes the StreamReader throw here. The catch below then skips all
			// building, and dataToSave keeps its previous contents.
			List<RoundData> all = GenericDeSerialize<RoundData>();

			// Distinct compares references here, since RoundData defines no equality of its own.
			dataToSave = all.Distinct().ToList();
			// One group per teamID, in ascending teamID order, which sets the order of the grid
			// entries.
			savedFormations = Separat(dataToSave);

			for (int i = 0; i < savedFormations.Count; i++)
			{
				// The score adds the average rating of all records to the summed chemistry of the
				// starters. Example: 11 starters at chemistry 3 and ratings averaging 84 give 84 +
				// 33 = 117.
				float total_rating = 0;
				float chem_total = 0;
				float total = 0f;
				
				for (int k = 0; k < savedFormations[i].Count; k++)
				{
					total_rating += savedFormations[i][k].Rating;

					if (savedFormations[i][k].Sub == false)
					{
						chem_total += savedFormations[i][k].Chemistry;
					}
				}

				// Groups from GroupBy are never empty, so the count is at least 1.
				total_rating /= savedFormations[i].Count;

				total = total_rating + chem_total;

				GameObject newFab = NGUITools.AddChild(Draft_Grid.gameObject, savedDraftPrefab);

				newFab.name = savedFormations[i][0].teamID;

				NGUITools.SetActive(newFab, true);

				// F0 rounds to a whole number, so a total of 116.6 shows as 117.
				newFab.transform.GetChild(0).GetComponent<UILabel>().text = "" + total.ToString("F0");

				newFab.transform.GetChild(1).GetComponent<UILabel>().text = savedFormations[i][0].Date_Added;

				dataObjects.Add(newFab);

				// NGUI binds by method name, and the parameter slots follow GetSavedDraft's
				// argument order. Renaming that method or changing its signature breaks the click.
				EventDelegate mydelegate = new EventDelegate(this, "GetSavedDraft");
				// Taken from the first record only, so all records of a draft are expected to
				// share a map index.
				mydelegate.parameters[0].value = savedFormations[i][0].mapIndex;
				mydelegate.parameters[1].value = savedFormations[i];
				mydelegate.parameters[2].value = total_rating;
				mydelegate.parameters[3].value = chem_total;
				// Set replaces any onClick handlers already on the entry instead of adding one.
				EventDelegate.Set(newFab.GetComponent<UIEventTrigger>().onClick, mydelegate);
			}
		}
		catch { }

		// Runs after the catch, so the grid is enabled whether or not building succeeded.
		Draft_Grid.enabled = true;
	}

	public void DeleteDraft()
	{
		// The first callback does nothing. Only the second one deletes, by calling Delete.
		AndroidNativePopups.OpenAlertDialog("", "Delete saved draft?", "Cancel", "OK",
			() =>
			{

			},
			() =>
			{
				Delete();
			}
		);
	}

	public void Delete()
	{
		// Needs listData from an earlier GetSavedDraft. Every record sharing a teamID with it is
		// dropped.
		SetDelete(listData);

		MainMenyManager.instance.CloseSavedDraft();
	}

	void SetDelete(List<RoundData> data)
	{
		// A record goes if its teamID equals any teamID in data. The whole draft is removed, not
		// just the matching records.
		dataToSave.RemoveAll((r) => data.Any((a) => a.teamID.Equals(r.teamID)));

		Serialize<RoundData>(dataToSave);

		Load();
	}

	/// <summary>
	/// Reached only through the grid entry delegates built in Load, with the draft's score parts as
	/// arguments.
	/// </summary>
	void GetSavedDraft(int mapIndex, List<RoundData> data, float rating, float chemistry)
	{
		listData = data;

		// Views left from a previously opened squad are hidden and destroyed before new ones are
		// built. On the first open activeFormation is null and this step is skipped.
		if (activeFormation != null)
		{
			activeFormation.SetActive(false);

			activeSub.SetActive(false);
			activeRes.SetActive(false);
			activeMap.SetActive(false);

			Destroy(activeFormation);
			Destroy(activeSub);
			Destroy(activeRes);
			Destroy(activeMap);

			activeFormation = null;

			activeSub = null;
			activeRes = null;
			activeMap = null;
		}

		// The order below matters. SetLine walks activeFormation and looks up lines in activeMap,
		// so both must exist before the loop at the end.
		MainMenyManager.instance.OpenSavedDraft();

		LoadFormation(mapIndex, data);
		LoadSub(data);
		LoadRes(data);

		InitMap(mapIndex);

		// Caps the chemistry at 100 so the label and the fill stay in range.
		chemistry = Chemistry((int) chemistry);

		rating_label.text = "" + rating.ToString("F0");
		chemistry_label.text = "" + chemistry.ToString("F0");

		// Fill is a fraction. A rating of 84 gives 0.84, and chemistry 33 gives 0.33.
		rating_sprite.fillAmount = rating / 100f;
		chemistry_sprite.fillAmount = chemistry / 100f;

		foreach (var item in data)
		{
			SetLine(item);
		}
	}

	/// <summary>
	/// Builds formation prefab index under the saved-draft panel. For each slot it places a card
	/// for the first record whose Computer_Position equals the slot's name, then stops searching
	/// for that slot.
	/// </summary>
	void LoadFormation(int index, List<RoundData> data)
	{
		Transform Parent = MainMenyManager.instance.showSavedDraft.transform;
		GameObject formation = Instantiate(Manager.instance.formationsPrefab[index], new Vector3(0, -0.1f, 0), Quaternion.identity);
		formation.transform.parent = Parent;
		formation.transform.localScale = Vector3.one;

		activeFormation = formation;

		for (int i = 0; i < formation.transform.childCount; i++)
		{
			for (int j = 0; j < data.Count; j++)
			{
				if (formation.transform.GetChild(i).name.Equals(data[j].Computer_Position))
				{
					// Clears the slot's placeholder sprite so only the card shows.
					formation.transform.GetChild(i).GetComponent<UISprite>().spriteName = "";
					// The card is created at the slot's world position and then parented, so it
					// sits on the slot. Its children are used by index: 0 name, 1 rating, 2
					// position, 3 face image, 4 nationality sprite and 5 club image.
					GameObject player_prefab = Instantiate(Resources.Load("Players/player"), formation.transform.GetChild(i).transform.position, Quaternion.identity) as GameObject;
					player_prefab.transform.parent = formation.transform;
					player_prefab.transform.localScale = Vector3.one;

					player_prefab.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data[j]);
					player_prefab.transform.GetChild(1).GetComponent<UILabel>().text = "" + data[j].Rating;
					player_prefab.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data[j].Club_Position);

					// The name color depends on the card type. Gold Inform and OTW share a color,
					// and unlisted types get 434343.
					if (data[j].Card_Type == "Gold Inform" || data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "Hero")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
					}
					else
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}
					

					// Rating and position labels are recolored only for OTW, SBC and Scream. Every
					// other type, Gold Inform and Hero included, gets 434343.
					if (data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
					}
					else
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}

					StartCoroutine(player_prefab.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data[j].Id));
					StartCoroutine(player_prefab.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data[j].Club_Id));
					player_prefab.transform.GetChild(4).GetComponent<UISprite>().spriteName = data[j].Nationality;
					player_prefab.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data[j].Card_Type);

					if (data[j].Sub == false)
					{
						// The slot's position text sits on a grandchild label of the slot.
						String text_pos = formation.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text;

						data[j].possiblePostions = HelperUnityEngine.instance.SetPossiblePositions(text_pos);

						// Green means the corrected club position equals the slot. Otherwise the
						// loop ends yellow if the raw Club_Position is among the slot's possible
						// positions, and red if not. With no possible positions the color is left
						// unchanged.
						if (HelperUnityEngine.instance.CorrectPosition(data[j].Club_Position).Equals(text_pos))
						{
							formation.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = Color.green;
						}
						else
						{
							for (int k = 0; k < data[j].possiblePostions.Length; k++)
							{
								if (data[j].possiblePostions[k].Equals(data[j].Club_Position))
								{
									formation.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 0.92f, 0.016f);
									break;
								}
								else
								{
									formation.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("FF3636");
								}
							}
						}
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Places cards in the substitute grid. It has no break, so every record matching a slot name
	/// gets a card there. GameObject.Find only returns active objects, so sub_menu_saved must be
	/// active.
	/// </summary>
	void LoadSub(List<RoundData> data)
	{
		Transform Parent = GameObject.Find("sub_menu_saved").transform;
		GameObject sub_grid = Instantiate(Manager.instance.subGrid, new Vector3(0, 0, 0), Quaternion.identity);
		sub_grid.transform.parent = Parent;
		sub_grid.transform.localScale = Vector3.one;
		sub_grid.transform.localPosition = new Vector3(0, 0, 0);

		activeSub = sub_grid;

		for (int i = 0; i < sub_grid.transform.GetChild(0).childCount; i++)
		{
			for (int j = 0; j < data.Count; j++)
			{
				// The slots are children of the grid's first child, while the cards are parented
				// to the grid itself.
				if (sub_grid.transform.GetChild(0).transform.GetChild(i).name.Equals(data[j].Computer_Position))
				{
					sub_grid.transform.GetChild(0).transform.GetChild(i).GetComponent<UISprite>().spriteName = "";
					GameObject player_prefab = Instantiate(Resources.Load("Players/player"), sub_grid.transform.GetChild(0).transform.GetChild(i).transform.position, Quaternion.identity) as GameObject;
					player_prefab.transform.parent = sub_grid.transform;
					player_prefab.transform.localScale = Vector3.one;

					player_prefab.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data[j]);
					player_prefab.transform.GetChild(1).GetComponent<UILabel>().text = "" + data[j].Rating;
					player_prefab.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data[j].Club_Position);

					if (data[j].Card_Type == "Gold Inform" || data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "Hero")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
					}
					else
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}


					if (data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
					}
					else
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}

					StartCoroutine(player_prefab.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data[j].Id));
					StartCoroutine(player_prefab.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data[j].Club_Id));
					player_prefab.transform.GetChild(4).GetComponent<UISprite>().spriteName = data[j].Nationality;
					player_prefab.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data[j].Card_Type);
				}
			}
		}
	}

	/// <summary>
	/// Works like LoadSub for the reserve grid under res_menu_saved, which must be active for
	/// GameObject.Find to return it.
	/// </summary>
	void LoadRes(List<RoundData> data)
	{
		Transform Parent = GameObject.Find("res_menu_saved").transform;
		GameObject res_grid = Instantiate(Manager.instance.resGrid, new Vector3(0, -0.12f, 0), Quaternion.identity);
		res_grid.transform.parent = Parent;
		res_grid.transform.localScale = Vector3.one;
		res_grid.transform.localPosition = new Vector3(0, 19, 0);

		activeRes = res_grid;

		for (int i = 0; i < res_grid.transform.GetChild(0).transform.childCount; i++)
		{
			for (int j = 0; j < data.Count; j++)
			{
				if (res_grid.transform.GetChild(0).transform.GetChild(i).name.Equals(data[j].Computer_Position))
				{
					res_grid.transform.GetChild(0).transform.GetChild(i).GetComponent<UISprite>().spriteName = "";
					GameObject player_prefab = Instantiate(Resources.Load("Players/player"), res_grid.transform.GetChild(0).transform.GetChild(i).transform.position, Quaternion.identity) as GameObject;
					player_prefab.transform.parent = res_grid.transform;
					player_prefab.transform.localScale = Vector3.one;

					player_prefab.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(data[j]);
					player_prefab.transform.GetChild(1).GetComponent<UILabel>().text = "" + data[j].Rating;
					player_prefab.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data[j].Club_Position);

					player_prefab.transform.GetChild(4).GetComponent<UISprite>().spriteName = data[j].Nationality;

					if (data[j].Card_Type == "Gold Inform" || data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "Hero")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
					}
					else
					{
						player_prefab.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}


					if (data[j].Card_Type == "OTW")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
					}
					else if (data[j].Card_Type == "SBC")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
					}
					else if (data[j].Card_Type == "Scream")
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
					}
					else
					{
						player_prefab.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
						player_prefab.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
					}

					player_prefab.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data[j].Card_Type);
					StartCoroutine(player_prefab.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data[j].Id));
					StartCoroutine(player_prefab.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data[j].Club_Id));
				}
			}
		}
	}

	/// <summary>
	/// Builds map prefab index under the saved-draft panel. activeMap holds its line objects for
	/// SetLine and for teardown on the next open.
	/// </summary>
	void InitMap(int index)
	{
		Transform Parent = MainMenyManager.instance.showSavedDraft.transform;
		GameObject mapHelper = Instantiate(MapManager.instance.map[index], new Vector3(0, -0.1f, 0), Quaternion.identity);
		mapHelper.transform.parent = Parent;
		mapHelper.transform.localScale = Vector3.one;

		activeMap = mapHelper;
	}

	/// <summary>
	/// Colors the map lines between one player and each teammate in a position linked to theirs by
	/// PossibleMatches. Yellow (1, 0.92, 0.016) marks one shared trait and 7BFF00 a stronger link.
	/// Lines with no shared trait keep their color.
	/// </summary>
	public void SetLine(RoundData data_player)
	{
		for (int k = 0; k < activeFormation.transform.childCount; k++)
		{
			// A linked position passes only if the formation has a child of that name.
			for (int i = 0; i < MapManager.instance.PossibleMatches(data_player, data_player.mapIndex).Length; i++)
			{
				if (activeFormation.transform.GetChild(k).name == MapManager.instance.PossibleMatches(data_player, data_player.mapIndex)[i])
				{
					for (int e = 0; e < listData.Count; e++)
					{
						if (listData[e].Computer_Position.Equals(MapManager.instance.PossibleMatches(data_player, data_player.mapIndex)[i]))
						{

							// If either player is in Legends, the line is at least yellow, and it
							// becomes 7BFF00 with a shared nationality or club.
							if (listData[e].League.Equals("Legends") || data_player.League.Equals("Legends"))
							{
								// The map must have a child named after the teammate's position,
								// holding a child named after this player's position. Otherwise
								// Find returns null and this line throws.
								activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f);

								if (listData[e].Nationality.Equals(data_player.Nationality))
								{
									activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
								}
								else if (listData[e].Club.Equals(data_player.Club))
								{
									activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
								}
							}
							else
							{
								// Outside Legends, nationality plus club or league gives 7BFF00,
								// and nationality alone gives yellow. Example: same nationality
								// and league but different clubs ends 7BFF00.
								if (listData[e].Nationality.Equals(data_player.Nationality))
								{
									activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f);

									if (listData[e].Club.Equals(data_player.Club))
									{
										activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
									else if (listData[e].League.Equals(data_player.League))
									{
										activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else if (listData[e].League.Equals(data_player.League))
								{
									activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f);

									if (listData[e].Club.Equals(data_player.Club))
									{
										activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
									else if (listData[e].Nationality.Equals(data_player.Nationality))
									{
										activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
								else if (listData[e].Club.Equals(data_player.Club))
								{
									activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");

									if (listData[e].Nationality.Equals(data_player.Nationality))
									{
										activeMap.transform.Find(listData[e].Computer_Position).transform.Find(data_player.Computer_Position).gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// T sets only the serializer's type, while the list is always List&lt;RoundData&gt;, so
	/// callers pass RoundData.
	/// </summary>
	void Serialize<T>(List<RoundData> list)
	{
		XmlSerializer xmlizer = new XmlSerializer(typeof(List<T>));

		string path = Application.persistentDataPath + "/data_saved.txt";


		// This StreamWriter constructor overwrites the file, so each call replaces every saved
		// draft with the list given.
		TextWriter writer = new StreamWriter(path);
		xmlizer.Serialize(writer, list);
		writer.Close();
	}

	/// <summary>
	/// Reads the same file back. A missing file throws at the reader's creation, and malformed XML
	/// throws inside the try, which still closes the reader. Both reach the caller.
	/// </summary>
	List<T> GenericDeSerialize<T>()
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(List<T>));

		string path = Application.persistentDataPath + "/data_saved.txt";
		List<T> list;

		TextReader reader = new StreamReader(path);
		try
		{
			list = (List<T>)deserializer.Deserialize(reader);
		}
		finally
		{
			reader.Close();
		}

		return list;
	}

	public List<List<RoundData>> Separat(List<RoundData> source)
	{
		// Records keep their file order inside each group. OrderBy uses the default string
		// comparer, which is culture-sensitive.
		return source.GroupBy(s => s.teamID)
							 .OrderBy(g => g.Key)
							 .Select(g => g.ToList())
							 .ToList();
	}

	/// <summary>
	/// Caps values above 100 at 100 and returns every other value unchanged, negatives included.
	/// For example 120 becomes 100 and 33 stays 33.
	/// </summary>
	public int Chemistry(int chem)
	{
		if (chem > 100)
		{
			chem = 100;

		} else {
			return chem;
		}
		return chem;
	}
}
