/*
 * Drives a card-draft team builder on NGUI. A formation modal offers five distinct formation
 * cards, and picking one, or the random button, builds the pitch, substitute and reserve slot
 * grids, copies the player pool and starts a new team id. Tapping an empty slot opens a modal of
 * up to five random candidate cards drawn from that pool. Picking a card places it with
 * SetPlayerSlot, which updates the shared comparison list, position colours, chemistry, lines and
 * rating. Tapping two placed cards in turn swaps them through SwitchPosition and UpdatePlayers,
 * which place both again with SetPlayerSlot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// One instance per scene, reached through Manager.instance. Slot grids, the working pool and swap
/// state live here between taps, so SetFormation must run before any slot is tapped.
/// </summary>
public class Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. A later Awake overwrites it, so the last Manager to wake is the one reached.
    /// </summary>
    public static Manager instance;

    public GameObject modalPrefab;
    public GameObject formationModalPrefab;
    public GameObject subGrid;
    public GameObject resGrid;

    public Transform sub_menu;
    public Transform res_menu;

    /// <summary>
    /// Indexed by the same number passed to MapManager.InitMap and stored as mapIndex. Formation
    /// cards and their previews are looked up by these objects' names.
    /// </summary>
    public GameObject[] formationsPrefab;
    /// <summary>
    /// Candidate pool for the current modal card, rebuilt for each of the five cards in SetPlayers.
    /// </summary>
    public RoundData[] availablePos;

    /// <summary>
    /// While the formation modal fills, this holds the index of the last card built. After
    /// SetFormation it holds the chosen formation, and it is copied into each placed player's data.
    /// </summary>
    public int mapIndex;

    public GameObject UIRoot;

    public GameObject randomFormation;

    [HideInInspector]
    public GameObject formationClone;

    /// <summary>
    /// Placed player cards, at most one per slot name: a new card for a name already present
    /// replaces the old entry.
    /// </summary>
    public List<GameObject> formationAtRunTime = new List<GameObject>();
    /// <summary>
    /// Every clickable slot from the pitch, substitute and reserve grids, in load order.
    /// SetPlayerSlot finds slots here by name, and this list is only appended to.
    /// </summary>
    public List<GameObject> formationList = new List<GameObject>();

    [HideInInspector]
    public GameObject subClone;

    [HideInInspector]
    public GameObject ResClone;

    /// <summary>
    /// True between the first and second tap of a swap. SetSlot refuses to open the player modal
    /// while it is set.
    /// </summary>
    [HideInInspector]
    public bool switchOn;

    /// <summary>
    /// Rolling window of the last five indexes returned by NumberGenerator.
    /// </summary>
    private List<int> usedTrackNumber = new List<int>();
    /// <summary>
    /// Data of placed cards currently flagged ReadyToSwitch.
    /// </summary>
    private List<RoundData> itemsToSwitch = new List<RoundData>();
    /// <summary>
    /// Card objects tapped in the current swap, in tap order.
    /// </summary>
    private List<GameObject> selectedCards = new List<GameObject>();

    /// <summary>
    /// Working copy of the generated pool. Each card shown in a modal is removed, so a card is
    /// offered at most once per draft.
    /// </summary>
    private List<RoundData> playerData = new List<RoundData>();
    /// <summary>
    /// Candidate cards in the open player modal; SetPlayerSlot destroys them.
    /// </summary>
    [HideInInspector]
    public List<GameObject> setModalPlayers = new List<GameObject>();
    /// <summary>
    /// Formation cards in the open formation modal; SetFormation hides them.
    /// </summary>
    private List<GameObject> setModalFormation = new List<GameObject>();

    /// <summary>
    /// Stamped on each placed player's data; a new value is made per chosen formation.
    /// </summary>
    private string team_id;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Clearing the window first lets the five cards below use any formation again.
    /// </summary>
    public void SetFormationModal()
    {
        usedTrackNumber.Clear();
        formationModalPrefab.SetActive(true);
        StartCoroutine(SetFormations());
    }

    /// <summary>
    /// Builds all five cards first, then fades them in one at a time every half second, and only
    /// then shows the random formation button.
    /// </summary>
    IEnumerator SetFormations()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject formationCard = Instantiate(Resources.Load("UI/Formation"), this.transform.localPosition, Quaternion.identity) as GameObject;
            // Cards go under the modal's third child, whose UIGrid lays them out.
            formationCard.transform.parent = formationModalPrefab.transform.GetChild(2).transform;
            formationModalPrefab.transform.GetChild(2).GetComponent<UIGrid>().enabled = true;
            formationCard.transform.localScale = Vector3.one;
            // NumberGenerator returns an index the other cards of this modal have not used, so the
            // five formations differ. This needs at least five entries in formationsPrefab, or the
            // pick never ends.
            formationCard.transform.GetChild(0).GetComponent<UILabel>().text = formationsPrefab[NumberGenerator(0, formationsPrefab.Length)].name;
            formationCard.name = formationCard.transform.GetChild(0).GetComponent<UILabel>().text;

            // The preview is loaded by name, so every formation prefab needs a resource at
            // "FormationPeak/<name> Peak".
            GameObject formationPeak = Instantiate(Resources.Load("FormationPeak/" + formationCard.name + " Peak"), this.transform.localPosition, Quaternion.identity) as GameObject;
            formationPeak.transform.parent = formationCard.transform.GetChild(1).transform;
            formationPeak.transform.localScale = new Vector3(0.2f, 0.14f, 0);
            formationPeak.transform.localPosition = new Vector3(0, 5, 0);

            // Recovers the index from the name; if names repeat, the first match wins.
            mapIndex = System.Array.FindIndex(formationsPrefab, w => w.name.Equals(formationCard.name));

            // The delegate keeps the value it is given now. Each card therefore calls SetFormation
            // with its own index, even though mapIndex is overwritten on the next pass.
            EventDelegate eDelegate = new EventDelegate(this, "SetFormation");
            eDelegate.parameters[0].value = mapIndex;

            EventDelegate.Set(formationCard.GetComponent<UIEventTrigger>().onClick, eDelegate);

            setModalFormation.Add(formationCard);
        }

        for (int i = 0; i < setModalFormation.Count; i++)
        {
            yield return new WaitForSeconds(0.5f);

            try
            {
                if (setModalFormation != null)
                {
                    TweenAlpha.Begin(setModalFormation[i], 0.5f, 1, 0);
                }
            }
            catch { }
        }

        // The random button appears only after every card has faded in.
        randomFormation.SetActive(true);

    }

    public void SetRandomFormation()
    {
        // Gives 0 to 23 inclusive, so formationsPrefab and MapManager must accept all of those
        // indexes.
        int index = UnityEngine.Random.Range(0, 24);
        SetFormation(index);
    }

    /// <summary>
    /// Builds the three slot grids and the map for the chosen formation, then resets the draft
    /// state. playerData and team_id are set here, so slot taps that draw and place players only
    /// work after this call.
    /// </summary>
    public void SetFormation(int index)
    {
        LoadFormation(index);
        LoadSub();
        LoadRes();
        MapManager.instance.InitMap(index);
        randomFormation.SetActive(false);
        formationModalPrefab.SetActive(false);
        mapIndex = index;
        // ToList makes a new list, so removals while drafting leave PlayerGenerator's data as it
        // was.
        playerData = PlayerGenerator.instance.allRoundData.ToList();
        team_id = generateID();

        // The offered formation cards are reparented and hidden, not destroyed.
        for (int i = 0; i < setModalFormation.Count; i++)
        {
            setModalFormation[i].transform.parent = UIRoot.transform;
            setModalFormation[i].SetActive(false);
        }

        setModalFormation.Clear();

    }

    /// <summary>
    /// Each child of the formation prefab is a pitch slot. Its click opens the player modal with
    /// subs set to false, so it draws from the position-matched pool.
    /// </summary>
    void LoadFormation(int index)
    {
        Transform draft = MainMenyManager.instance.enterDraft.transform;
        GameObject formation = Instantiate(formationsPrefab[index], new Vector3(0, -0.1f, 0), Quaternion.identity);
        formation.transform.parent = draft;
        formation.transform.localScale = Vector3.one;
        formationClone = formation;
        for (int i = 0; i < formation.transform.childCount; i++)
        {
            EventDelegate eDelegate = new EventDelegate(this, "SetSlot");
            eDelegate.parameters[0].value = formation.transform.GetChild(i).gameObject;
            eDelegate.parameters[1].value = false;

            EventDelegate.Set(formation.transform.GetChild(i).GetComponent<UIEventTrigger>().onClick, eDelegate);
            formationList.Add(formation.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Slots are the children of the grid's first child. Their clicks pass subs set to true, so
    /// they draw from the bench pool.
    /// </summary>
    void LoadSub()
    {
        GameObject subs = Instantiate(subGrid, new Vector3(0, 0f, 0), Quaternion.identity);
        subs.transform.parent = sub_menu;
        subs.transform.localScale = Vector3.one;
        subs.transform.localPosition = new Vector3(0, 0f, 0);
        subClone = subs;
        for (int i = 0; i < subs.transform.GetChild(0).childCount; i++)
        {
            EventDelegate eDelegate = new EventDelegate(this, "SetSlot");
            eDelegate.parameters[0].value = subs.transform.GetChild(0).transform.GetChild(i).gameObject;
            eDelegate.parameters[1].value = true;

            EventDelegate.Set(subs.transform.GetChild(0).transform.GetChild(i).GetComponent<UIEventTrigger>().onClick, eDelegate);
            formationList.Add(subs.transform.GetChild(0).transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Reserve slots work like substitute slots and are also registered with subs set to true.
    /// </summary>
    void LoadRes()
    {
        GameObject res = Instantiate(resGrid, new Vector3(0, -0.12f, 0), Quaternion.identity);
        res.transform.parent = res_menu;
        res.transform.localScale = Vector3.one;
        res.transform.localPosition = new Vector3(0, 19, 0);
        ResClone = res;

        for (int i = 0; i < res.transform.GetChild(0).childCount; i++)
        {
            EventDelegate eDelegate = new EventDelegate(this, "SetSlot");
            eDelegate.parameters[0].value = res.transform.GetChild(0).transform.GetChild(i).gameObject;
            eDelegate.parameters[1].value = true;

            EventDelegate.Set(res.transform.GetChild(0).transform.GetChild(i).GetComponent<UIEventTrigger>().onClick, eDelegate);
            formationList.Add(res.transform.GetChild(0).transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Disabling the slot's trigger stops a second modal opening for the same slot; nothing here
    /// enables it again.
    /// </summary>
    public void SetSlot(GameObject obj, bool subs)
    {
        if (!switchOn)
        {
            obj.GetComponent<UIEventTrigger>().enabled = false;
            SetModal(obj.name, subs,obj.GetComponent<UISprite>());
        }
        else
            OptionsManager.instance.PopUp(string.Empty, "You can't swap with empty player.");

    }

    /// <summary>
    /// Places a chosen card in the slot named position and records its data. It is called from a
    /// modal card's click, and twice per swap from UpdatePlayers, where the data is already in
    /// dataList and is replaced rather than added.
    /// </summary>
    public void SetPlayerSlot(string position, string playerName, RoundData data, bool subs,UISprite ui_sprite_deverocard)
    {
        Transform parent;

        // The slot name picks the parent: SUB slots use the substitute grid's first child, RES
        // slots the reserve grid root itself, and any other name the formation.
        if (position.Contains("SUB"))
            parent = subClone.transform.GetChild(0).transform;
        else if (position.Contains("RES"))
            parent = ResClone.transform;
        else
            parent = formationClone.transform;

        // Hides the slot's placeholder sprite. The empty catch lets a missing or unusable sprite
        // pass without stopping placement.
        try
        {
            ui_sprite_deverocard.enabled = false;
        }
        catch { }

        // Only the first slot whose name equals position is filled.
        for (int i = 0; i < formationList.Count; i++)
        {
            if (formationList[i].name.Equals(position))
            {
                GameObject player = Instantiate(Resources.Load("Players/player"), formationList[i].transform.position, Quaternion.identity) as GameObject;
                player.transform.parent = parent;
                player.transform.localScale = Vector3.one;
                player.transform.GetChild(0).GetComponent<UILabel>().text = playerName;

                if (data.Card_Type == "Gold Inform" || data.Card_Type == "OTW")
                {
                    player.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                }
                else if (data.Card_Type == "Hero")
                {
                    player.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
                }
                else if (data.Card_Type == "SBC")
                {
                    player.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                }
                else if (data.Card_Type == "Scream")
                {
                    player.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
                }
                else
                {
                    player.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                }

                player.transform.GetChild(1).GetComponent<UILabel>().text = data.Rating.ToString();

                player.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(data.Club_Position);                

                // Rating and position labels use their own colour table, in which Gold Inform and
                // Hero fall to the default grey.
                if (data.Card_Type == "OTW")
                {
                    player.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                    player.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                }
                else if (data.Card_Type == "SBC")
                {
                    player.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                    player.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                }
                else if (data.Card_Type == "Scream")
                {
                    player.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                    player.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                }
                else
                {
                    player.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                    player.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                }

                StartCoroutine(player.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(data.Id));
                StartCoroutine(player.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(data.Club_Id));

                player.transform.GetChild(4).GetComponent<UISprite>().spriteName = data.Nationality;
                player.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(data.Card_Type);
                // Naming the card after its slot is what lets formationAtRunTime replace it later.
                player.name = position;

                data.Computer_Position = position;
                data.Sub = subs;
                // Chemistry starts at 3. The position check below moves starters to 4, 3 or 2, and
                // substitutes keep 3.
                data.Chemistry = 3;
                data.teamID = team_id;
                data.mapIndex = mapIndex;

                if (!subs)
                {
                    // Only starters get a match count and a set of allowed positions, read from
                    // the label of the slot itself.
                    data.PossibleMatch = MapManager.instance.PossibleMatches(data, MapManager.instance.MapManagerIndex).Length;
                    data.possiblePostions = HelperUnityEngine.instance.SetPossiblePositions(formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text);
                }

                // At most one card per slot name: an existing entry is dropped, and the new card
                // goes to the end.
                bool exists = formationAtRunTime.Any(item => item.name == player.name);
                if (exists)
                {
                    var refIndex = formationAtRunTime.FindIndex(items => items.name == player.name);
                    formationAtRunTime.RemoveAt(refIndex);
                    formationAtRunTime.Add(player);
                }
                else
                {
                    formationAtRunTime.Add(player);
                }

			    // dataList is keyed on player Id. A player already listed, as in a swap, is
			    // replaced without drawing a line. A new starter gets its line drawn before it is
			    // added.
			    bool teamAlreadyExist = PlayerComparasion.instance.dataList.Any(item => item.Id == data.Id);
                if (teamAlreadyExist)
                {
                    var refIndex = PlayerComparasion.instance.dataList.FindIndex(items => items.Id == data.Id);
                    PlayerComparasion.instance.dataList.RemoveAt(refIndex);
                    PlayerComparasion.instance.dataList.Add(data);
                }
                else
                {
                    if (!subs)
                        MapManager.instance.SetLine(position, data);

                    PlayerComparasion.instance.dataList.Add(data);
                }

                if (!subs)
                {
                    // rPos is the position written on the slot.
                    var rPos = formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text;

                    // On an exact match the label turns green and chemistry becomes 4, the
                    // baseline 3 plus one.
                    if (HelperUnityEngine.instance.CorrectPosition(data.Club_Position).Equals(rPos))
                    {
                        formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = Color.green;
                        data.Chemistry++;
                        data.OutOfPosition = false;
                        data.TotalyOutOfPosition = false;
                        data.InPoisiton = true;
                    }
                    else
                    {
                        // Compares with the raw Club_Position. Each non-matching entry sets red
                        // and chemistry 2, and a later match overrides that with yellow and 3,
                        // then stops. Example: with {"CB","CM"} and "CM", the first pass sets red
                        // and the second sets yellow. An empty array leaves the colour and flags
                        // as they were, with chemistry 3.
                        for (int j = 0; j < data.possiblePostions.Length; j++)
                        {
                            if (data.possiblePostions[j].Equals(data.Club_Position))
                            {
				                formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 0.92f, 0.016f, 1f);
                                data.Chemistry = 3;
                                data.OutOfPosition = true;
                                data.TotalyOutOfPosition = false;
                                data.InPoisiton = false;
                                break;
                            }

                            formationList[i].transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("FF3636");
                            data.Chemistry = 2;
                            data.OutOfPosition = false;
                            data.TotalyOutOfPosition = true;
                            data.InPoisiton = false;
                        }
                    }

                    // Refreshed only when a starter is placed.
                    FutSummaryManager.instance.startPlayers = PlayerComparasion.instance.dataList.FindAll(c => !c.Sub);

                }

                // Link counts are zeroed for every listed player, then rebuilt for starters
                // against the whole list, so chemistry reflects every placed card and not only the
                // new one.
                foreach (var item in PlayerComparasion.instance.dataList)
                {
                    item.Orange = 0;
                    item.Green = 0;

                    if (!item.Sub)
                        MapManager.instance.GetChemistry(item.Computer_Position, item, PlayerComparasion.instance.dataList);
                }

                ChemistryRatingManager.instance.SetChemistryTempData();

                 // A placed card's click starts or completes a swap.
                 var eDelegate = new EventDelegate(this, "SwitchPosition");
                eDelegate.parameters[0].value = player;
                eDelegate.parameters[1].value = data;
                eDelegate.parameters[2].value = position;

                EventDelegate.Set(player.GetComponent<UIEventTrigger>().onClick, eDelegate);

                // SetPlayers calls ReduceDrawCalls once when a modal opens; each placed card calls
                // this once.
                TrashCode.instance.IncreaseDrawCalls();
                break;
            }
        }

        // The offered cards are moved out of the modal grid, hidden and destroyed. Cards the
        // player did not pick stay removed from playerData.
        for (int i = 0; i < setModalPlayers.Count; i++)
        {
            setModalPlayers[i].transform.parent = UIRoot.transform;
            setModalPlayers[i].SetActive(false);
            Destroy(setModalPlayers[i]);
        }
        setModalPlayers.Clear();

        // Brings back the bench panels that SetModal sent behind and hid.
        modalPrefab.SetActive(false);
        subClone.GetComponent<UIPanel>().depth = 1;
        ResClone.GetComponent<UIPanel>().depth = 1;
        subClone.transform.parent.gameObject.SetActive(true);
        ResClone.transform.parent.gameObject.SetActive(true);
        // The team rating is worked out again from the placed cards. This runs even when no slot
        // matched position.
        ChemistryRatingManager.instance.SetRating();
    }

    /// <summary>
    /// The title sprite changes only for a slot named exactly Captain. The bench panels go to depth
    /// -1 and are hidden so they do not cover the modal; SetPlayerSlot brings them back.
    /// </summary>
    public void SetModal(string position, bool subs,UISprite ui_sprite_deverocard)
    {
        modalPrefab.SetActive(true);
        modalPrefab.transform.GetChild(0).transform.GetChild(0).GetComponent<UISprite>().spriteName = position == "Captain" ? "CHOOSE CAPTAIN@3x" : "CHOOSE PLAYER@3x";
        subClone.GetComponent<UIPanel>().depth = -1;
        ResClone.GetComponent<UIPanel>().depth = -1;
        subClone.transform.parent.gameObject.SetActive(false);
        ResClone.transform.parent.gameObject.SetActive(false);

        // position is passed as cPos as well, but SetPlayers overwrites cPos before reading it.
        StartCoroutine(SetPlayers(position, position, subs,ui_sprite_deverocard));
    }

    /// <summary>
    /// Fills the modal with up to five candidate cards. Each card shown is removed from playerData,
    /// and its click places it with SetPlayerSlot.
    /// </summary>
    IEnumerator SetPlayers(string position, string cPos, bool subs,UISprite ui_sprite_deverocard)
    {
        Transform parent = modalPrefab.transform.GetChild(2);

        TrashCode.instance.ReduceDrawCalls();

        // One roll for the whole modal. Only a 0 out of 0–5, a one-in-six chance, lets Icon cards
        // into the starter pool, and then it does so for all five cards.
        int chanceOfIcon = UnityEngine.Random.Range(0, 6);

        for (int i = 0; i < 5; i++)
        {
            GameObject player = Instantiate(Resources.Load("UI/Player"), this.transform.localPosition, Quaternion.identity) as GameObject;
            player.transform.parent = parent;
            parent.GetComponent<UIGrid>().Reposition();
            player.transform.localScale = Vector3.one;

            // Starters must have exactly the position this helper returns for the slot; the result
            // is the same on each pass.
            cPos = HelperUnityEngine.instance.FindAllConnectedPositions(position);

            if (!subs)
            {
                if (chanceOfIcon == 0)
                    availablePos = playerData.FindAll(c => c.Club_Position.Equals(cPos)).ToArray();
                else
                    availablePos = playerData.FindAll(c => c.Club_Position.Equals(cPos) && c.Card_Type != "Icon").ToArray();
            }
            else
            {
                // Bench slots ignore position and take any non-Icon card rated 75 or more.
                availablePos = playerData.FindAll(c => c.Rating >= 75 && c.Card_Type != "Icon").ToArray();
            }

            // With an empty pool this gives 0 and the indexing below throws. The catch then skips
            // the card and destroys its empty card object.
            int randomIndex = UnityEngine.Random.Range(0, availablePos.Length);
            try
            {
                RoundData roundData = availablePos[randomIndex];

                player.transform.GetChild(0).GetComponent<UILabel>().text = roundData.Club;                
                player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(roundData);

                if (roundData.Card_Type == "Gold Inform" || roundData.Card_Type == "OTW")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                }
                else if (roundData.Card_Type == "Hero")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
                }
                else if (roundData.Card_Type == "SBC")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                }
                else if (roundData.Card_Type == "Scream")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
                }
                else
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                }

                player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(roundData.Club_Position);
                player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<UILabel>().text = roundData.Rating.ToString();

                if (roundData.Card_Type == "OTW")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                }
                else if (roundData.Card_Type == "SBC")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                }
                else if (roundData.Card_Type == "Scream")
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                }
                else
                {
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                    player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                }

                player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(4).GetComponent<UISprite>().spriteName = roundData.Nationality;
                StartCoroutine(player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(roundData.Id));
                StartCoroutine(player.transform.GetChild(1).transform.GetChild(0).transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(roundData.Club_Id));
                player.transform.GetChild(1).GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(roundData.Card_Type);

                player.transform.GetChild(2).GetComponent<UILabel>().text = roundData.League;
                player.transform.GetChild(3).GetComponent<UILabel>().text = roundData.Nationality;

                var eDelegate = new EventDelegate(this, "SetPlayerSlot");
                eDelegate.parameters[0].value = position;
                eDelegate.parameters[1].value = HelperUnityEngine.instance.CorrectLastName(roundData);
                eDelegate.parameters[2].value = roundData;
                eDelegate.parameters[3].value = subs;
                eDelegate.parameters[4].value = ui_sprite_deverocard;

                EventDelegate.Set(player.GetComponent<UIEventTrigger>().onClick, eDelegate);

                // Removed at once, so later cards in this modal and later modals cannot offer the
                // same player.
                playerData.Remove(roundData);
                setModalPlayers.Add(player);
            }
            catch
            {
                Destroy(player);
                continue;
            }
        }

        // Each candidate fades in to full alpha over half a second, one after another.
        for (int i = 0; i < setModalPlayers.Count; i++)
        {
            yield return new WaitForSeconds(0.5f);
            try
            {
                if (setModalPlayers != null)
                {
                    TweenAlpha.Begin(setModalPlayers[i], 0.5f, 1, 0);
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Runs the two-tap swap. The first tap dims a card and sets switchOn. The second tap clears
    /// switchOn and then cancels (same card), rejects a bench-to-bench pair, or hides both cards
    /// and passes their data to UpdatePlayers.
    /// </summary>
    public void SwitchPosition(GameObject card, RoundData data, string position)
    {
        switchOn = !switchOn;

        try
        {
            // While the card is selected it dims to 45% alpha with a bounce. When switchOn turns
            // off it snaps back to full alpha.
            TweenAlpha tween = switchOn ?
          TweenAlpha.Begin(card.gameObject, 0.75f, 0.45f, 0) : TweenAlpha.Begin(card.gameObject, 0.01f, 1, 0);
            tween.style = switchOn ? UITweener.Style.BounceIn : UITweener.Style.Once;
        }
        catch 
        {
            Debug.Log("NGUI Failure");
        }

        // Tapping the same card again cancels: switchOn has just flipped back, so everything
        // returns to idle.
        if (selectedCards.Contains(card))
        {
            data.ReadyToSwitch = false;
            selectedCards.Clear();
            itemsToSwitch.Clear();
            return;
        }
        else
        {
            selectedCards.Add(card);
            data.ReadyToSwitch = true;
        }

        // Ready flags live on the shared data, so the pair is read from dataList, in list order
        // rather than tap order.
        foreach (var item in PlayerComparasion.instance.dataList)
        {
            if (item.ReadyToSwitch)
            {
                itemsToSwitch = PlayerComparasion.instance.dataList.FindAll(x => x.ReadyToSwitch == true);
            }
            
        }        

        if (itemsToSwitch.Count == 2)
        {
            // Two bench cards are not swapped. The second tap already restored the second card's
            // alpha, so only the first card's tween is reversed.
            if (itemsToSwitch[0].Sub && itemsToSwitch[1].Sub)
            {
                itemsToSwitch[0].ReadyToSwitch = false;
                itemsToSwitch[1].ReadyToSwitch = false;

                selectedCards[0].GetComponent<TweenAlpha>().from = 0;
                selectedCards[0].GetComponent<TweenAlpha>().to = 1;
                selectedCards[0].GetComponent<TweenAlpha>().style = UITweener.Style.Once;
                selectedCards[0].GetComponent<TweenAlpha>().enabled = true;
                selectedCards[0].GetComponent<TweenAlpha>().Play();

                selectedCards.Clear();
                itemsToSwitch.Clear();
                return;
            }

            // The old card objects are hidden; SetPlayerSlot creates new ones in both slots.
            if (selectedCards.Count == 2)
            {
                foreach (var item in selectedCards)
                {
                    item.SetActive(false);                    
                }
                selectedCards.Clear();
            }

            if (itemsToSwitch.Count == 2)
            {
                UpdatePlayers(itemsToSwitch);
                itemsToSwitch.Clear();
                return;
            }
        }
    }

    /// <summary>
    /// Crosses the two entries over: roundData1 is the second entry, placed in the first entry's
    /// slot, and roundData2 is the first entry, placed in the second's.
    /// </summary>
    private void UpdatePlayers(List<RoundData> swapList)
    {
        string position1 = swapList[0].Computer_Position;
        string position2 = swapList[1].Computer_Position;

        RoundData roundData1 = swapList[1];
        RoundData roundData2 = swapList[0];

        // The bench slot (HC, SUB or RES) decides Sub. Example: entry 0 at ST and entry 1 at SUB1.
        // position2 is the bench, so the bench player starts at ST and the striker becomes a sub
        // at SUB1. If neither is a bench slot, both keep their flags.
        if (position1.Contains("HC") || position1.Contains("SUB") || position1.Contains("RES"))
        {            
            roundData1.Sub = true;
            roundData2.Sub = false;
        }
        else if (position2.Contains("HC") || position2.Contains("SUB") || position2.Contains("RES"))
        {
            roundData1.Sub = false;
            roundData2.Sub = true;
        }

        string lastName1 = HelperUnityEngine.instance.CorrectLastName(roundData1);
        string lastName2 = HelperUnityEngine.instance.CorrectLastName(roundData2);

        // Passed as the sprite argument, which SetPlayerSlot only tries to disable inside a try;
        // the slots already hold cards.
        UISprite _deverocard = new UISprite();
        SetPlayerSlot(position1, lastName1, roundData1, roundData1.Sub,_deverocard);
        SetPlayerSlot(position2, lastName2, roundData2, roundData2.Sub,_deverocard);

        // Read after both placements, so the Sub flags set above are already applied.
        List<RoundData> swapScore = PlayerComparasion.instance.dataList.FindAll(c => c.Sub == false);

        roundData1.ReadyToSwitch = false;
        roundData2.ReadyToSwitch = false;

        // SetPlayerSlot draws lines only for newly added players. After a swap, the line of the
        // new starter and then every starter's line are drawn here.
        if (!roundData1.Sub)
        {
            MapManager.instance.SetLine(roundData1.Computer_Position, roundData1);
            for (int i = 0; i < swapScore.Count; i++)
            {
                MapManager.instance.SetLine(swapScore[i].Computer_Position, swapScore[i]);
            }
        }
        else if (!roundData2.Sub)
        {
            MapManager.instance.SetLine(roundData2.Computer_Position, roundData2);
            for (int i = 0; i < swapScore.Count; i++)
            {
                MapManager.instance.SetLine(swapScore[i].Computer_Position, swapScore[i]);
            }
        }
        else if (!roundData2.Sub && !roundData1.Sub)
        {
            MapManager.instance.SetLine(roundData1.Computer_Position, roundData1);
            MapManager.instance.SetLine(roundData2.Computer_Position, roundData2);
            for (int i = 0; i < PlayerComparasion.instance.dataList.Count; i++)
            {
                MapManager.instance.SetLine(PlayerComparasion.instance.dataList[i].Computer_Position, PlayerComparasion.instance.dataList[i]);
            }
        }
    }

    /// <summary>
    /// Returns a number in [min, max) that is not among the last five returned. Example: after 3,
    /// 7, 1, 9, 4, the next call can return anything but those five, and adding it drops 3. If
    /// every number in the range is in the window, the loop never ends.
    /// </summary>
    public int NumberGenerator(int min, int max)
    {
        int index;
        do
        {
            index = UnityEngine.Random.Range(min, max);
        }
        while (usedTrackNumber.Contains(index));

        usedTrackNumber.Add(index);

        if (usedTrackNumber.Count > 5)
        {
            usedTrackNumber.RemoveAt(0);
        }        

        return index;
    }

    /// <summary>
    /// Produces 32 hex digits without hyphens, as the N format gives.
    /// </summary>
    public string generateID()
    {
        return System.Guid.NewGuid().ToString("N");
    }
}
