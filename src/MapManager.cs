/*
 * Builds the formation board for a draft and rates the links between the player entries placed on
 * it. InitMap places a copy of the chosen board prefab under the draft screen and records its
 * index and transform. PossibleMatches reads the names of the child objects under a slot in the
 * prefab at that index, and those names act as the slot's linked neighbours. GetChemistry counts
 * strong (Green) and weak (Orange) links to the entries in those neighbour slots, and
 * ChemistryCounter then maps the counts to a Chemistry score. SetLine colours the link sprites on
 * the placed copy, so InitMap must run before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake, so the MapManager that woke last is the one other scripts reach.
    /// </summary>
    public static MapManager instance;

    /// <summary>
    /// Board prefabs, selected by the index passed to InitMap. Under each slot object, the child
    /// objects are named after the slots that slot links to.
    /// </summary>
    public GameObject[] map;

    [HideInInspector]
    public int MapManagerIndex;
    /// <summary>
    /// Placed board from InitMap. SetLine searches only its direct children for a slot name, and it
    /// throws outside its try block if this is still null.
    /// </summary>
    public Transform activeMap;

    /// <summary>
    /// Holds the last PossibleMatches result. Each call assigns a fresh array, so arrays returned
    /// earlier are left as they were.
    /// </summary>
    private string[] matches = new string[0];

    private void Awake()
    {
        instance = this;
    }

    public void InitMap(int index)
    {
        // The board is parented under the draft screen object held by MainMenyManager.
        Transform MainMenuParent = MainMenyManager.instance.enterDraft.transform;
        MapManagerIndex = index;
        GameObject map_go = Instantiate(map[index], new Vector3(0, -0.1f, 0), Quaternion.identity);
        // Assigning transform.parent keeps the world transform, so the next line resets the local
        // scale to one and the board takes the parent's scale.
        map_go.transform.parent = MainMenuParent;
        map_go.transform.localScale = Vector3.one;
        // From this point on, SetLine and the recorded index refer to this board.
        activeMap = map_go.transform;
    }

    /// <summary>
    /// Colours the link sprites between the slot named position and every formation entry whose
    /// name is one of data's neighbour slots. Each colour compares the entry in
    /// PlayerComparasion.dataList at the same index with data. The 7BFF00 colour marks two matching
    /// attributes, yellow marks one, and B00808 marks none.
    /// </summary>
    public void SetLine(string position, RoundData data)
    {
        // formationAtRunTime and PlayerComparasion.dataList are read with the same index, so the
        // two lists are expected to line up. An index past the end of dataList throws inside the
        // try block and is logged.
        for (int index = 0; index < Manager.instance.formationAtRunTime.Count; index++)
        {
            // PossibleMatches is called again on every check and gives the same names each time.
            // For a Sub entry it returns one empty string, so only a formation entry with an empty
            // name could match.
            for (int i = 0; i < PossibleMatches(data, MapManagerIndex).Length; i++)
            {
                if (Manager.instance.formationAtRunTime[index].name.Equals(PossibleMatches(data, MapManagerIndex)[i]))
                {
                    foreach (Transform child in activeMap)
                    {
                        if (child.name.Equals(position))
                        {
                            try
                            {
                                // Inside the slot, the link sprite is named after the neighbour.
                                // If it is missing, Find returns null, the chained call throws,
                                // and the catch logs the failure. Depth -1 draws the sprite behind
                                // siblings that have a higher depth.
                                child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().depth = -1;

                                // If either side's league is "Legends", that alone counts as one
                                // link. A second match on nationality or club then upgrades it.
                                if (PlayerComparasion.instance.dataList[index].League.Equals("Legends") || data.League.Equals("Legends"))
                                {
                                    // (1, 0.92, 0.016, 1) is the value of Unity's Color.yellow and
                                    // stands for a single match.
                                    child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);

                                    // Example: the neighbour is in "Legends" and has the same
                                    // nationality as data, so the sprite ends up 7BFF00.
                                    if (PlayerComparasion.instance.dataList[index].Nationality.CompareTo(data.Nationality) == 0)
                                    {
                                        child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
                                    }
                                    else if (PlayerComparasion.instance.dataList[index].Club.CompareTo(data.Club) == 0)
                                    {
                                        child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
                                    }

                                }
                                else if (PlayerComparasion.instance.dataList[index].Nationality.CompareTo(data.Nationality) == 0)
                                {
                                    // A nationality match gives yellow. A club or league match as
                                    // well upgrades it, so an entry with the same nationality and
                                    // the same club ends up 7BFF00.
                                    child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);

                                    if (PlayerComparasion.instance.dataList[index].Club.CompareTo(data.Club) == 0 || PlayerComparasion.instance.dataList[index].League.CompareTo(data.League) == 0)
                                    {
                                        child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
                                    }
                                }
                                else if (PlayerComparasion.instance.dataList[index].League.CompareTo(data.League) == 0)
                                {
                                    // Reached only when nationality differs, so the second check
                                    // in this branch can only succeed through the club.
                                    child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);

                                    if (PlayerComparasion.instance.dataList[index].Club.CompareTo(data.Club) == 0 || PlayerComparasion.instance.dataList[index].Nationality.CompareTo(data.Nationality) == 0)
                                    {
                                        child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
                                    }

                                }
                                else if (PlayerComparasion.instance.dataList[index].Club.CompareTo(data.Club) == 0)
                                {
                                    // Reached only when nationality and league both differ, so
                                    // this inner nationality test never succeeds once it gets
                                    // here.
                                    child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = new Color(1f, 0.92f, 0.016f, 1f);

                                    if (PlayerComparasion.instance.dataList[index].Nationality.CompareTo(data.Nationality) == 0)
                                    {
                                        child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("7BFF00");
                                    }
                                }
                                else
                                {
                                    // No shared league, nationality or club, and neither side is
                                    // in "Legends".
                                    child.transform.Find(PossibleMatches(data, MapManagerIndex)[i]).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("B00808");
                                }
                            }
                            catch
                            {
                                // Covers a missing sprite, a missing UISprite component and a
                                // dataList index out of range. Each one skips only this link.
                                Debug.Log("Failed to compare players");
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises data.Green and data.Orange once for each entry in dataList that sits in one of data's
    /// neighbour slots, then scores the result with ChemistryCounter. The counters are only ever
    /// raised here, never reset, so they start from whatever values data already carries.
    /// </summary>
    public void GetChemistry(string position, RoundData data, List<RoundData> dataList)
    {
        // Computed once here. If data is a Sub or its slot is not found, the array holds one empty
        // string, and only an entry whose Computer_Position is empty can then be linked.
        string[] neighbours = PossibleMatches(data, MapManagerIndex);

        for (int i = 0; i < dataList.Count; i++)
        {
            for (int k = 0; k < neighbours.Length; k++)
            {
                if (dataList[i].Computer_Position.Equals(neighbours[k]))
                {
                    RoundData otherData = dataList[i];

                    // An entry never links to itself, matched by Id.
                    if (data.Id != otherData.Id)
                    {
                        // The tests run from strongest to weakest and only the first one that
                        // holds counts, so each neighbour raises at most one counter. Example:
                        // same club and same league gives Green +1 only.
                        if (data.Club.Equals(otherData.Club))
                        {
                            // Raises Green by one and stops at 5. A value above 5 or below 0
                            // matches no branch and stays as it is.
                            if (data.Green == 0)
                            {
                                data.Green = 1;
                            }
                            else if (data.Green == 1)
                            {
                                data.Green = 2;
                            }
                            else if (data.Green == 2)
                            {
                                data.Green = 3;
                            }
                            else if (data.Green == 3)
                            {
                                data.Green = 4;
                            }
                            else if (data.Green == 4)
                            {
                                data.Green = 5;
                            }
                            else if (data.Green == 5)
                            {
                                data.Green = 5;
                            }
                        }
                        else if (data.Nationality.Equals(otherData.Nationality) && data.League.Equals(otherData.League))
                        {
                            if (data.Green == 0)
                            {
                                data.Green = 1;
                            }
                            else if (data.Green == 1)
                            {
                                data.Green = 2;
                            }
                            else if (data.Green == 2)
                            {
                                data.Green = 3;
                            }
                            else if (data.Green == 3)
                            {
                                data.Green = 4;
                            }
                            else if (data.Green == 4)
                            {
                                data.Green = 5;
                            }
                            else if (data.Green == 5)
                            {
                                data.Green = 5;
                            }
                        }
                        else if (data.League.Equals("Legends") && data.Nationality.Equals(otherData.Nationality) ||
                                 otherData.League.Equals("Legends") && otherData.Nationality.Equals(data.Nationality))
                        {
                            if (data.Green == 0)
                            {
                                data.Green = 1;
                            }
                            else if (data.Green == 1)
                            {
                                data.Green = 2;
                            }
                            else if (data.Green == 2)
                            {
                                data.Green = 3;
                            }
                            else if (data.Green == 3)
                            {
                                data.Green = 4;
                            }
                            else if (data.Green == 4)
                            {
                                data.Green = 5;
                            }
                            else if (data.Green == 5)
                            {
                                data.Green = 5;
                            }
                        }
                        else if (data.Nationality.Equals(otherData.Nationality))
                        {
                            if (data.Orange== 0)
                            {
                                data.Orange= 1;
                            }
                            else if (data.Orange== 1)
                            {
                                data.Orange= 2;
                            }
                            else if (data.Orange== 2)
                            {
                                data.Orange= 3;
                            }
                            else if (data.Orange== 3)
                            {
                                data.Orange= 4;
                            }
                            else if (data.Orange== 4)
                            {
                                data.Orange= 5;
                            }
                            else if (data.Orange== 5)
                            {
                                data.Orange= 5;
                            }
                        }
                        else if (data.League.Equals(otherData.League))
                        {
                            if (data.Orange== 0)
                            {
                                data.Orange= 1;
                            }
                            else if (data.Orange== 1)
                            {
                                data.Orange= 2;
                            }
                            else if (data.Orange== 2)
                            {
                                data.Orange= 3;
                            }
                            else if (data.Orange== 3)
                            {
                                data.Orange= 4;
                            }
                            else if (data.Orange== 4)
                            {
                                data.Orange= 5;
                            }
                            else if (data.Orange== 5)
                            {
                                data.Orange= 5;
                            }
                        }
                        else if (data.League.Equals("Legends") || otherData.League.Equals("Legends"))
                        {
                            if (data.Orange== 0)
                            {
                                data.Orange= 1;
                            }
                            else if (data.Orange== 1)
                            {
                                data.Orange= 2;
                            }
                            else if (data.Orange== 2)
                            {
                                data.Orange= 3;
                            }
                            else if (data.Orange== 3)
                            {
                                data.Orange= 4;
                            }
                            else if (data.Orange== 4)
                            {
                                data.Orange= 5;
                            }
                            else if (data.Orange== 5)
                            {
                                data.Orange= 5;
                            }
                        }
                    }
                }
            }
        }

        // The computed Chemistry is written onto the same data object that the counters were
        // raised on.
        data = ChemistryCounter(data);
    }

    /// <summary>
    /// Returns the names of the child objects under data's slot in board prefab index, split on
    /// spaces, so slot names containing spaces would be split apart. Example: a slot with children
    /// "A" and "B" builds "A B ", which is trimmed and split into ["A", "B"].
    /// </summary>
    public string[] PossibleMatches(RoundData data, int index)
    {
        string linkNames = string.Empty;

        // Substitutes have no slot, so they get no neighbours.
        if (!data.Sub)
        {
            try
            {
                // Only the prefab at index is searched. If index is outside the array, the loop
                // ends with linkNames empty and nothing is thrown.
                for (int i = 0; i < map.Length; i++)
                {
                    if (i == index)
                    {
                        // The lookup uses the prefab asset, not the placed copy in activeMap.
                        Transform child = map[i].transform.Find(data.Computer_Position);

                        // Throws if the prefab has no slot named Computer_Position. The catch
                        // below logs it, leaving linkNames empty.
                        for (int j = 0; j < child.childCount; j++)
                        {
                            linkNames = linkNames + child.transform.GetChild(j).name + " ";
                        }
                        break;
                    }
                }
            }
            catch
            {
                Debug.Log("Catched the wrong possible positions... Wrong position = " + data.Computer_Position + " Name = " + data.Name);
            }
        }

        // Removes the trailing space left by the loop. Splitting an empty string on ' ' gives a
        // one-element array holding "", never an empty array.
        linkNames = linkNames.TrimEnd();
        matches = linkNames.Split(' ');

        return matches;
    }

    /// <summary>
    /// Sets Chemistry from Orange and Green. PossibleMatch picks the table and the position flags
    /// pick the row, with InPoisiton, OutOfPosition and TotalyOutOfPosition checked in that order.
    /// A combination that no condition covers leaves Chemistry unchanged, and so does any
    /// PossibleMatch other than 2 to 5.
    /// </summary>
    public RoundData ChemistryCounter(RoundData data)
    {
        if (data.PossibleMatch == 2)
        {
            //Player In Poisiton
            if (data.InPoisiton)
            {
                // In position, the scores are 4 with no links, 7 with some, and 10 with enough
                // links.
                if (data.Orange == 1 && data.Green == 0)
                {
                    data.Chemistry = 7;
                }
                else if (data.Orange == 2 || data.Green == 2 || ((data.Orange == 1 && data.Green == 1) || (data.Green == 1)))
                {
                    data.Chemistry = 10;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 4;
                }
            }
            //Player Out Of Position
            else if (data.OutOfPosition)
            {
                // Out of position, each score is one lower than in position: 3, 6 or 9.
                if (data.Orange == 1 && data.Green == 0)
                {
                    data.Chemistry = 6;
                }
                else if (data.Orange == 2 || data.Green == 2 || ((data.Orange == 1 && data.Green == 1) || (data.Green == 1)))
                {
                    data.Chemistry = 9;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 3;
                }
            }
            //Player total out of position
            else if (data.TotalyOutOfPosition)
            {
                // Totally out of position has only two outcomes. Example: Orange 1 and Green 0
                // matches neither branch, so Chemistry keeps its previous value.
                if (data.Orange == 2 || data.Green == 2)
                {
                    data.Chemistry = 3;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 2;
                }
            }
        }
        else if (data.PossibleMatch == 3)
        {
            //Player In Poisiton
            if (data.InPoisiton)
            {
                // With three possible links, Orange up to 2 or a single Green with no Orange gives
                // 7. Example: Orange 1 and Green 1 fails here and gives 10 in the next branch.
                if ((data.Orange == 1 && data.Green == 0) || (data.Orange == 2 && data.Green == 0) || (data.Green == 1 && data.Orange == 0))
                {
                    data.Chemistry = 7;
                }
                else if (data.Orange == 3 || data.Green == 2 || ((data.Orange == 1 && data.Green == 1) || (data.Orange == 2 && data.Green == 1)))
                {
                    data.Chemistry = 10;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 4;
                }
            }
            //Player Out Of Position
            else if (data.OutOfPosition)
            {
                if ((data.Orange == 1 && data.Green == 0) || (data.Orange == 2 && data.Green == 0) || (data.Green == 1 && data.Orange == 0))
                {
                    data.Chemistry = 6;
                }
                else if (data.Orange == 3 || data.Green == 2 || ((data.Orange == 1 && data.Green == 1) || (data.Orange == 2 && data.Green == 1)))
                {
                    data.Chemistry = 9;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 3;
                }
            }
            //Player total out of position
            else if (data.TotalyOutOfPosition)
            {
                // Here the count has to reach 3 for the higher value. Orange 2 and Green 0, for
                // example, leaves Chemistry unchanged.
                if (data.Orange == 3 || data.Green == 3)
                {
                    data.Chemistry = 3;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 2;
                }
            }
        }
        else if (data.PossibleMatch == 4)
        {
            //Player In Poisiton
            if (data.InPoisiton)
            {
                // With four possible links, Orange 1 and Green 0 fits neither branch, so it keeps
                // its previous value. Orange 2 and Green 0 gives 7.
                if ((data.Orange == 2 && data.Green == 0) || (data.Orange == 3 && data.Green == 0) || (data.Green == 1 && data.Orange == 0) || (data.Green == 1 && data.Orange == 1))
                {
                    data.Chemistry = 7;
                }
                else if (data.Orange == 4 || data.Green == 2 || ((data.Orange == 2 && data.Green == 1) || (data.Orange == 3 && data.Green == 1) || data.Green == 4 || data.Green == 3))
                {
                    data.Chemistry = 10;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 4;
                }
            }
            //Player Out Of Position
            else if (data.OutOfPosition)
            {
                if ((data.Orange == 2 && data.Green == 0) || (data.Orange == 3 && data.Green == 0) || (data.Green == 1 && data.Orange == 0) || (data.Green == 1 && data.Orange == 1))
                {
                    data.Chemistry = 6;
                }
                else if (data.Orange == 4 || data.Green == 2 || ((data.Orange == 2 && data.Green == 1) || (data.Orange == 3 && data.Green == 1) || data.Green == 4 || data.Green == 3))
                {
                    data.Chemistry = 9;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 3;
                }
            }
            //Player total out of position
            else if (data.TotalyOutOfPosition)
            {
                if (data.Orange == 4 || data.Green == 4)
                {
                    data.Chemistry = 3;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 2;
                }
            }
        }
        else if (data.PossibleMatch == 5)//possible matceh is five
        {
            //Player In Poisiton
            if (data.InPoisiton)
            {
                // With five possible links, Orange 2 and Green 1 gives 7, but Orange 3 and Green 1
                // gives 10. Orange 1 and Green 0 gives nothing.
                if ((data.Orange == 2 && data.Green == 1) || (data.Orange == 2 && data.Green == 0) || (data.Orange == 3 && data.Green == 0) || (data.Orange == 4 && data.Green == 0) || (data.Green == 2 && data.Orange == 0))
                {
                    data.Chemistry = 7;
                }
                else if (data.Orange == 5 || data.Green == 3 || ((data.Orange == 3 && data.Green == 1) || (data.Orange == 4 && data.Green == 1)))
                {
                    data.Chemistry = 10;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 4;
                }
            }
            //Player Out Of Position
            else if (data.OutOfPosition)
            {
                if ((data.Orange == 2 && data.Green == 1) || (data.Orange == 2 && data.Green == 0) || (data.Orange == 3 && data.Green == 0) || (data.Orange == 4 && data.Green == 0) || (data.Green == 2 && data.Orange == 0))
                {
                    data.Chemistry = 6;
                }
                else if (data.Orange == 5 || data.Green == 3 || ((data.Orange == 3 && data.Green == 1) || (data.Orange == 4 && data.Green == 1)))
                {
                    data.Chemistry = 9;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 3;
                }
            }
            //Player total out of position
            else if (data.TotalyOutOfPosition)
            {
                // Only a full count of 5 on either colour gives 3.
                if (data.Orange == 5 || data.Green == 5)
                {
                    data.Chemistry = 3;
                }
                else if (data.Orange == 0 && data.Green == 0)
                {
                    data.Chemistry = 2;
                }
            }
        }
        // The same object that was passed in is returned.
        return data;
    }

    /// <summary>
    /// Caps a chemistry value at 10 and returns anything else as it is. Example: 12 gives 10 and 7
    /// gives 7. Negative values are not raised.
    /// </summary>
    public int DataChemistry(int dataChemistry)
    {
        if (dataChemistry > 10)
        {
            dataChemistry = 10;
        }
        else
        {
            return dataChemistry;
        }

        return dataChemistry;
    }
}
