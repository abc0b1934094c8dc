/*
 * Keeps the list of owned player cards that the squad screen pages through, and the filter menu
 * that narrows that list. Load_PlayerData and Reset build the working list `data` from the saved
 * cards: one card per Id, highest rating first, with squad members left out. Set_Page writes one
 * 12-card page of a list into the slot objects owned by SaveLoadCards. The name search, the paging
 * buttons and the filter buttons all replace or narrow `data` and then start Set_Page again. The
 * six base filter buttons from Start open GetFilterObjects, which groups the current `data` by one
 * property into a pool of buttons; a click on one of those runs GetFilteredItems, which narrows
 * the list further.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FilterManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start; other scripts reach this component through it.
    /// </summary>
    public static FilterManager instance;
    public UISprite search_sprite, delete_search_sprite;
    public GameObject base_filter_prefab;
    public UIGrid base_filter_grid;
    public GameObject base_sprite;
    public UIGrid in_filter_grid;
    public GameObject back_to_main_filters_button;
    public GameObject mainFilter;
    public UIPanel panel;

    /// <summary>
    /// Working list that paging reads. Every filter narrows this list and never the saved cards, so
    /// filters stack: a League choice followed by a Club choice keeps only cards that match both.
    /// </summary>
    public List<RoundData> data = new List<RoundData>();
    /// <summary>
    /// Start adds the base buttons in order, so each button's position in filter_base_list equals
    /// the index passed to Set_BaseFilters; Reset relies on that order for positions 0 to 4. The
    /// second list is the pool of per-value buttons.
    /// </summary>
    List<GameObject> filter_base_list = new List<GameObject>(), in_filter_base_list = new List<GameObject>();

    /// <summary>
    /// page_index is an offset into `data` and always moves in steps of 12; page_count is the
    /// 1-based page number that the paging buttons check; total_page_count is a ceiling division,
    /// so 25 cards give (25 + 11) / 12 = 3 pages.
    /// </summary>
    public int page_index, page_count, total_page_count;
    public GameObject page_forward, page__backward, page_count_object;

    /// <summary>
    /// `league` holds the league chosen through the League filter; the Club filter refuses to open
    /// until it is set, and Reset clears it.
    /// </summary>
    string active_Filters, league;

    /// <summary>
    /// Refers to the list that Load_PlayerData built; OnDelete brings it back after a name search.
    /// Filters and Reset replace `data` with new lists, so this list keeps its contents.
    /// </summary>
    List<RoundData> search_data = new List<RoundData>();

    /// <summary>
    /// Set at the start of every GetFilterObjects run and cleared by CloseMainFilter; it decides
    /// only whether Nationality buttons are shown.
    /// </summary>
    bool tween_items;

    // Each page build takes the next number; a build that a newer one replaced stops at its next
    // wait, so two builds never write the slots at once.
    int page_build;

    void Start()
    {
        // Assigned before anything else so that instance is set before the filter buttons are
        // built.
        instance = this;

        // The last argument names the RoundData property to filter by and also becomes the
        // button's name, which GetFilteredItems uses to find it again.
        Set_BaseFilters("QUALITY", "quality", new Vector3(0, -15, 0), 0, "Card_Type");
        Set_BaseFilters("POSITION", "player_pos", new Vector3(-10, -15, 0), 1, "Club_Position");
        Set_BaseFilters("NATIONALITY", "nationality", new Vector3(0, -15, 0), 2, "Nationality");
        Set_BaseFilters("LEAGUE", "league", new Vector3(0, -15, 0), 3, "League");
        Set_BaseFilters("CLUB", "club", new Vector3(0, -15, 0), 4, "Club");
        // The empty property sends this button's click to Reset instead of SetFilterType.
        Set_BaseFilters("RESET", "reset", new Vector3(0, -15, 0), 5, string.Empty);

        // Enabling the NGUI grid makes it lay out the buttons just added.
        base_filter_grid.enabled = true;

        // The pool of 65 value buttons fills one button every 0.05 s, so it takes about 3.25 s to
        // finish; GetFilterObjects adds more buttons if it finds more groups.
        StartCoroutine(SetFilterObjects());
    }

    public void Load_PlayerData()
    {
        // At first `data` is the saved list itself, so the dups writes below change the RoundData
        // objects that SaveLoadCards also holds.
        data = SaveLoadCards.instance.cardToSave;

        // Counts the cards that share each Id; the sort below has no effect on the result, since
        // every card of a group gets the same count.
        var groups_obj = from x in data group x by x.Id into grp select new { count = grp.Count(), name = grp.Key, id = grp.First().Id };
        var sorted_groups_obj = groups_obj.OrderByDescending(x => x.count);
        // Every card gets the size of its Id group: three cards with Id "A" each get dups = 3, and
        // Set_Page then shows the badge with 3.
        foreach (var id_group in sorted_groups_obj)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Id.Equals(id_group.id))
                {
                    data[i].dups = id_group.count;
                }
            }
        }

        // Keeps the first card of each Id, so each card appears once and its copies show only
        // through dups.
        data = data.GroupBy(m => m.Id).Select(m => m.First()).ToList();

        // OrderByDescending is stable, so cards with the same rating keep their earlier order.
        data = data.OrderByDescending(x => x.Rating).ToList();
        data.ForEach(delegate (RoundData x)
        {
            // Clears the squad flag on every kept card object, not on a copy.
            x.active_squad = false;
        });

        // Reference copy; OnDelete returns to this list.
        search_data = data;

        page_index = 0;
        page_count = 1;
        total_page_count = (data.Count + 12 - 1) / 12;

        StartCoroutine(Set_Page(0, data));

        // Reset rebuilds data again from the saved cards, this time without squad members, and
        // starts a second Set_Page, which replaces the first.
        Reset();

        UIManager.instance.playername_textInput.value = string.Empty;

        // The search icon shows when no name filter is active and the delete icon when one is;
        // OnTypePlayerName, OnDelete and Reset switch them.
        search_sprite.gameObject.SetActive(true);
        delete_search_sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pages the current `data` again from its first page without filtering it; the grid cell sizes
    /// are left as they are.
    /// </summary>
    public void Load_SquadData()
    {
        page_index = 0;
        page_count = 1;
        total_page_count = (data.Count + 12 - 1) / 12;

        StartCoroutine(Set_Page(0, data));
    }

    public void OnTypePlayerName()
    {
        page_index = 0;
        page_count = 1;
        // Narrows the list left by the previous call, so each edit of the name field filters what
        // remains; cards come back only through OnDelete or Reset. String.Contains is
        // case-sensitive.
        data = data.Where(r => r.Name.Contains(UIInput.current.value) && !r.active_squad).ToList();

        // Zero cell sizes collapse the grid while the page rebuilds; Set_Page sets them back to
        // 129 by 145 after it fills the first slot, so an empty result leaves the grid collapsed.
        SaveLoadCards.instance.playerGrid.cellWidth = 0f;
        SaveLoadCards.instance.playerGrid.cellHeight = 0f;
        SaveLoadCards.instance.playerGrid.enabled = true;

        total_page_count = (data.Count + 12 - 1) / 12;

        StartCoroutine(Set_Page(page_index, data));

        search_sprite.gameObject.SetActive(false);
        delete_search_sprite.gameObject.SetActive(true);

        // The paging buttons stay hidden until a Set_Page build finishes and shows them again.
        page__backward.SetActive(false);
        page_forward.SetActive(false);
    }

    /// <summary>
    /// The page_index parameter hides the field of the same name and is an offset into data_list.
    /// After a 0.1 s wait the build hides all slots and fills one slot per card. It stops after any
    /// wait if a newer build has taken page_build.
    /// </summary>
    IEnumerator Set_Page(int page_index, List<RoundData> data_list)
    {
        int build = ++page_build;
        // Receives the whole list rather than the page.
        UIManager.instance.UpdatePageCount(data_list);

        yield return new WaitForSeconds(0.1f);
        if (build != page_build) yield break;

        // Hides every slot first, so slots left over from a longer earlier page stay hidden.
        for (int i = 0; i < SaveLoadCards.instance.dataObjects.Count; i++)
        {
            SaveLoadCards.instance.dataObjects[i].SetActive(false);
        }

        List<RoundData> page_data;
        // The squad filter runs after Take, so a page may show fewer than 12 cards: at offset 12
        // in a list of 30, cards 12 to 23 are taken, and if two of them are in the squad, 10 slots
        // are filled. dataObjects needs at least 12 entries.
        page_data = data_list.Skip(page_index).Take(12).Where(dd => !dd.active_squad).ToList();

        for (int i = 0; i < page_data.Count; i++)
        {
            // Slot children by position: 0 name, 1 rating, 2 position, 3 player image, 4
            // nationality sprite, 5 club image, 7 duplicate badge.
            SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(page_data[i]);
            SaveLoadCards.instance.dataObjects[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + page_data[i].Rating;
            SaveLoadCards.instance.dataObjects[i].transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(page_data[i].Club_Position);

            // The name color and the rating/position colors come from two separate chains; "Gold
            // Inform" and "Hero" change only the name color.
            if (page_data[i].Card_Type == "Gold Inform" || page_data[i].Card_Type == "OTW")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (page_data[i].Card_Type == "Hero")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf"); 
            }
            else if (page_data[i].Card_Type == "SBC")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3"); 
            }
            else if (page_data[i].Card_Type == "Scream")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            }
            else
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            if (page_data[i].Card_Type == "OTW")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if(page_data[i].Card_Type == "SBC")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (page_data[i].Card_Type == "Scream")
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            }
            else
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            // The badge is shown only when the card has copies, but its count text is written
            // either way.
            if (page_data[i].dups > 1)
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(7).gameObject.SetActive(true);
            }
            else
            {
                SaveLoadCards.instance.dataObjects[i].transform.GetChild(7).gameObject.SetActive(false);
            }
            SaveLoadCards.instance.dataObjects[i].transform.GetChild(7).transform.GetChild(0).transform.GetChild(0).GetComponent<UILabel>().text = string.Empty + page_data[i].dups;

            // Each slot waits twice for 0.03 s, so a full page of 12 takes about 0.1 + 12 × 0.06 ≈
            // 0.82 s. The check after each wait stops a replaced build before it starts another
            // download into a slot that the newer build now owns.
            yield return new WaitForSeconds(0.03f);
            if (build != page_build) yield break;
            // The downloads run as separate coroutines and are not awaited; a later check on
            // page_build does not stop downloads that have already started.
            StartCoroutine(SaveLoadCards.instance.dataObjects[i].transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(page_data[i].Id));
            yield return new WaitForSeconds(0.03f);
            if (build != page_build) yield break;
            StartCoroutine(SaveLoadCards.instance.dataObjects[i].transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(page_data[i].Club_Id));

            SaveLoadCards.instance.dataObjects[i].transform.GetChild(4).GetComponent<UISprite>().spriteName = page_data[i].Nationality;
            // The slot's own sprite, the card frame, is chosen by card type through CardManager.
            SaveLoadCards.instance.dataObjects[i].transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(page_data[i].Card_Type);
            // Each slot is named after the card Id it shows.
            SaveLoadCards.instance.dataObjects[i].name = page_data[i].Id;

            SaveLoadCards.instance.dataObjects[i].SetActive(true);

            // NGUI resolves "SetPlayerSlot" by name and passes this card as its first parameter;
            // EventDelegate.Set replaces the slot's earlier handlers, so reused slots do not pile
            // them up.
            EventDelegate delP = new EventDelegate(SquadManager.instance, "SetPlayerSlot");
            delP.parameters[0].value = page_data[i];
            EventDelegate.Set(SaveLoadCards.instance.dataObjects[i].GetComponent<UIEventTrigger>().onClick, delP);

            // Sets the grid back to its normal cell size and lays it out again after each card
            // appears.
            SaveLoadCards.instance.playerGrid.cellWidth = 129;
            SaveLoadCards.instance.playerGrid.cellHeight = 145;
            SaveLoadCards.instance.playerGrid.enabled = true;
        }

        // Reached only when the build has not been replaced, so the paging buttons come back only
        // once a page is finished.
        page__backward.SetActive(true);
        page_forward.SetActive(true);
    }

    public void Page_Forward()
    {
        // page_count, not the offset, keeps paging in range: with 3 pages, the offsets go 0, 12,
        // 24 and stop there.
        if (page_count < total_page_count)
        {
            page_count++;

            SaveLoadCards.instance.playerGrid.cellWidth = 0f;
            SaveLoadCards.instance.playerGrid.cellHeight = 0f;
            SaveLoadCards.instance.playerGrid.enabled = true;

            page_index = page_index + 12;

            // Hides both paging buttons so that no second click can arrive until this build
            // finishes.
            page__backward.SetActive(false);
            page_forward.SetActive(false);

            StartCoroutine(Set_Page(page_index, data));
        }
    }

    public void Page_Backward()
    {
        // The same as Page_Forward in reverse: it stops at page 1 and offset 0.
        if (page_count > 1)
        {
            page_count--;

            SaveLoadCards.instance.playerGrid.cellWidth = 0f;
            SaveLoadCards.instance.playerGrid.cellHeight = 0f;
            SaveLoadCards.instance.playerGrid.enabled = true;

            page_index = page_index - 12;

            page__backward.SetActive(false);
            page_forward.SetActive(false);

            StartCoroutine(Set_Page(page_index, data));
        }
    }

    public void OnDelete()
    {
        UIManager.instance.playername_textInput.value = string.Empty;
        // Restores the list saved by Load_PlayerData and counts its pages; page_index and
        // page_count keep their current values, so the list reopens at the same offset.
        total_page_count = (search_data.Count + 12 - 1) / 12;
        data = search_data;

        StartCoroutine(Set_Page(page_index, search_data));

        search_sprite.gameObject.SetActive(true);
        delete_search_sprite.gameObject.SetActive(false);
    }

    void Set_BaseFilters(string title, string spritename, Vector3 position, int index, string property)
    {
        // Each base button is a child of the base grid and is named after its property, which is
        // how GetFilteredItems finds it again.
        GameObject go = NGUITools.AddChild(base_filter_grid.gameObject, base_filter_prefab);
        go.name = property;
        go.transform.GetChild(0).GetComponent<UISprite>().spriteName = spritename;
        go.transform.GetChild(1).GetComponent<UILabel>().text = title;
        go.transform.GetChild(0).transform.localPosition = position;
        // The button starts at zero scale and stays invisible until OpenBaseFilter tweens it to
        // full size.
        go.transform.localScale = Vector3.zero;
        filter_base_list.Add(go);

        if (title.Equals("RESET"))
        {
            // NGUI finds Reset by its name when the button is clicked.
            EventDelegate del = new EventDelegate(this, "Reset");
            EventDelegate.Set(go.GetComponent<UIEventTrigger>().onClick, del);
        }
        else
        {
            // The parameters are set by position and must match SetFilterType(filter, index,
            // property).
            EventDelegate del = new EventDelegate(this, "SetFilterType");
            del.parameters[0].value = title;
            del.parameters[1].value = index;
            del.parameters[2].value = property;

            EventDelegate.Set(go.GetComponent<UIEventTrigger>().onClick, del);
        }

        NGUITools.SetActive(go, true);
    }

    void SetFilterType(string filter, int index, string property)
    {
        // Moves the filter panel back to its starting scroll position before the value buttons are
        // filled.
        panel.clipOffset = new Vector2(0f, 0f);
        panel.transform.localPosition = new Vector3(0f, 0f, 0f);

        StartCoroutine(GetFilterObjects(property, index));
    }

    /// <summary>
    /// Shrinks the base buttons and groups the current `data` by the chosen property. After 0.2 s
    /// it fills one pooled button per group, one every 0.05 s. Each button shows the group's value
    /// and card count, and its click calls GetFilteredItems with that value.
    /// </summary>
    IEnumerator GetFilterObjects(string property, int index)
    {
        List<List<RoundData>> seperatedData = new List<List<RoundData>>();
        tween_items = true;

        if (property.Equals("Club"))
        {
            // A club can be chosen only after a league; without one, the popup shows,
            // seperatedData stays empty, and the loop below does nothing.
            if (!string.IsNullOrEmpty(league))
            {
                // The clicked button shrinks at once and the others follow one by one: for index
                // 2, buttons 0, 1, 3, 4 and 5 start after 0.2, 0.3, 0.5, 0.6 and 0.7 s.
                Tweener(filter_base_list[index], 0.2f, 0f, Vector3.zero);
                for (int i = 0; i < filter_base_list.Count; i++)
                {
                    if (i != index)
                    {
                        Tweener(filter_base_list[i], 0.2f, 0.2f + (i / 10f), Vector3.zero);
                    }
                }
                seperatedData = SeparatClub(data, property, league);
                back_to_main_filters_button.SetActive(true);
            }
            else
            {
                OptionsManager.instance.PopUp(string.Empty, "Choose the league first");
            }
        }
        else
        {
            Tweener(filter_base_list[index], 0.2f, 0f, Vector3.zero);
            for (int i = 0; i < filter_base_list.Count; i++)
            {
                if (i != index)
                {
                    Tweener(filter_base_list[i], 0.2f, 0.2f + (i / 10f), Vector3.zero);
                }
            }
            // Groups only what the earlier filters left, so the counts shown reflect those
            // filters.
            seperatedData = Separat(data, property);
            back_to_main_filters_button.SetActive(true);
        }

        // Waits as long as the base tween lasts before the value buttons appear.
        yield return new WaitForSeconds(0.2f);
        // Indexes the pool created by SetFilterObjects. A group past the end of the pool gets a
        // new button, made as SetFilterObjects makes them.
        for (int i = 0; i < seperatedData.Count; i++)
        {
            if (i >= in_filter_base_list.Count)
            {
                GameObject go = NGUITools.AddChild(in_filter_grid.gameObject, base_sprite);
                go.transform.localScale = Vector3.one * 2;
                NGUITools.SetActive(go, false);
                in_filter_base_list.Add(go);
            }
            if (property.Equals("Card_Type"))
            {
                // Every card in a group shares the grouping value, so the first card stands for
                // the group.
                in_filter_base_list[i].name = seperatedData[i][0].Card_Type;
                in_filter_base_list[i].GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(seperatedData[i][0].Card_Type);
                in_filter_base_list[i].transform.GetChild(0).GetComponent<UILabel>().text = seperatedData[i][0].Card_Type;
                in_filter_base_list[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + seperatedData[i].Count;
                in_filter_base_list[i].transform.GetChild(2).GetComponent<UILabel>().text = string.Empty ;
                in_filter_base_list[i].transform.GetChild(3).gameObject.SetActive(false);

                NGUITools.SetActive(in_filter_base_list[i], true);
                in_filter_grid.enabled = true;
                // Pooled buttons sit at scale 2, so this tweens them down to their normal size.
                TweenScale.Begin(in_filter_base_list[i], 0.1f, Vector3.one);

                //add action
                EventDelegate del = new EventDelegate(this, "GetFilteredItems");
                del.parameters[0].value = property;
                // GetFilteredItems receives the property and this group's value when the button is
                // clicked.
                del.parameters[1].value = seperatedData[i][0].Card_Type;
                EventDelegate.Set(in_filter_base_list[i].GetComponent<UIEventTrigger>().onClick, del);
            }

            if (property.Equals("Club_Position"))
            {
                in_filter_base_list[i].name = seperatedData[i][0].Club_Position;
                in_filter_base_list[i].GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(seperatedData[i][0].Club_Position);
                in_filter_base_list[i].transform.GetChild(0).GetComponent<UILabel>().text = "CHOOSE POSITION";
                in_filter_base_list[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + seperatedData[i].Count;
                in_filter_base_list[i].transform.GetChild(2).GetComponent<UILabel>().text = seperatedData[i][0].Club_Position;
                in_filter_base_list[i].transform.GetChild(3).gameObject.SetActive(false);

                NGUITools.SetActive(in_filter_base_list[i], true);
                in_filter_grid.enabled = true;
                TweenScale.Begin(in_filter_base_list[i], 0.1f, Vector3.one);

                //add action
                EventDelegate del = new EventDelegate(this, "GetFilteredItems");
                del.parameters[0].value = property;
                del.parameters[1].value = seperatedData[i][0].Club_Position;
                EventDelegate.Set(in_filter_base_list[i].GetComponent<UIEventTrigger>().onClick, del);
            }

            if (property.Equals("Nationality"))
            {
                in_filter_base_list[i].name = seperatedData[i][0].Nationality;
                in_filter_base_list[i].GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(seperatedData[i][0].Nationality);
                in_filter_base_list[i].transform.GetChild(0).GetComponent<UILabel>().text = seperatedData[i][0].Nationality;
                in_filter_base_list[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + seperatedData[i].Count;
                in_filter_base_list[i].transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;
                in_filter_base_list[i].transform.GetChild(3).gameObject.SetActive(false);
                // Only Nationality buttons check tween_items; if CloseMainFilter runs while this
                // coroutine is still going, the Nationality buttons not yet shown stay hidden.
                if (tween_items)
                {
                    NGUITools.SetActive(in_filter_base_list[i], true);
                    in_filter_grid.enabled = true;
                    TweenScale.Begin(in_filter_base_list[i], 0.1f, Vector3.one);
                }
                //add action
                EventDelegate del = new EventDelegate(this, "GetFilteredItems");
                del.parameters[0].value = property;
                del.parameters[1].value = seperatedData[i][0].Nationality;
                EventDelegate.Set(in_filter_base_list[i].GetComponent<UIEventTrigger>().onClick, del);
            }

            if (property.Equals("League"))
            {
                in_filter_base_list[i].name = seperatedData[i][0].League;
                in_filter_base_list[i].GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(seperatedData[i][0].League);
                in_filter_base_list[i].transform.GetChild(0).GetComponent<UILabel>().text = seperatedData[i][0].League;
                in_filter_base_list[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + seperatedData[i].Count;
                in_filter_base_list[i].transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;
                in_filter_base_list[i].transform.GetChild(3).gameObject.SetActive(false);
                NGUITools.SetActive(in_filter_base_list[i], true);
                in_filter_grid.enabled = true;
                TweenScale.Begin(in_filter_base_list[i], 0.1f, Vector3.one);

                //add action
                EventDelegate del = new EventDelegate(this, "GetFilteredItems");
                del.parameters[0].value = property;
                del.parameters[1].value = seperatedData[i][0].League;
                EventDelegate.Set(in_filter_base_list[i].GetComponent<UIEventTrigger>().onClick, del);
            }

            if (property.Equals("Club"))
            {
                in_filter_base_list[i].name = seperatedData[i][0].Club;
                in_filter_base_list[i].GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(seperatedData[i][0].Club);
                in_filter_base_list[i].transform.GetChild(0).GetComponent<UILabel>().text = seperatedData[i][0].Club;
                in_filter_base_list[i].transform.GetChild(1).GetComponent<UILabel>().text = string.Empty + seperatedData[i].Count;
                in_filter_base_list[i].transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;

                // For each card in the club group, this writes that card's Club_Id into the same
                // PlayerClub and starts a download, so a group of n cards starts n downloads on
                // one object.
                for (int c = 0; c < seperatedData[i].Count; c++)
                {
                    in_filter_base_list[i].transform.GetChild(3).GetComponent<PlayerClub>().playerFaceURL = "http://futhead.cursecdn.com/static/img/18/clubs/" + seperatedData[i][c].Club_Id + ".png";

                    StartCoroutine(in_filter_base_list[i].transform.GetChild(3).GetComponent<PlayerClub>().DownloadClub());
                }
                in_filter_base_list[i].transform.GetChild(3).gameObject.SetActive(true);

                NGUITools.SetActive(in_filter_base_list[i], true);
                in_filter_grid.enabled = true;
                TweenScale.Begin(in_filter_base_list[i], 0.1f, Vector3.one);

                //add action
                EventDelegate del = new EventDelegate(this, "GetFilteredItems");
                del.parameters[0].value = property;
                del.parameters[1].value = seperatedData[i][0].Club;
                EventDelegate.Set(in_filter_base_list[i].GetComponent<UIEventTrigger>().onClick, del);
            }

            // Spaces out the buttons as they appear, 0.05 s apart.
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Narrows the current `data`, never the full card list, so each choice stacks on earlier ones.
    /// The chosen base button is then locked, shows the chosen value, and the list is paged again
    /// from its start.
    /// </summary>
    void GetFilteredItems(string property, string whattofilter)
    {
        page_index = 0;
        page_count = 1;

        if(property.Equals("Card_Type"))
        {
            data = data.Where(x => x.Card_Type == whattofilter && !x.active_squad).ToList();
        }
        if (property.Equals("Club_Position"))
        {
            data = data.Where(x => x.Club_Position == whattofilter && !x.active_squad).ToList();
        }
        if (property.Equals("Nationality"))
        {
            data = data.Where(x => x.Nationality == whattofilter && !x.active_squad).ToList();
        }
        if (property.Equals("League"))
        {
            data = data.Where(x => x.League == whattofilter && !x.active_squad).ToList();
            // Remembered so that the Club filter can limit its groups to this league.
            league = whattofilter;
        }
        if (property.Equals("Club"))
        {
            data = data.Where(x => x.Club == whattofilter && !x.active_squad).ToList();
        }

        // Looks up the base button named after the property; its collider stays off until Reset,
        // so the same category cannot be chosen twice.
        GameObject go = filter_base_list.Find(x => x.name == property);
        go.GetComponent<BoxCollider>().enabled = false;
        go.transform.GetChild(1).GetComponent<UILabel>().text = whattofilter;

        total_page_count = (data.Count + 12 - 1) / 12;

        SaveLoadCards.instance.playerGrid.cellWidth = 0f;
        SaveLoadCards.instance.playerGrid.cellHeight = 0f;
        SaveLoadCards.instance.playerGrid.enabled = true;

        StartCoroutine(Set_Page(page_index, data));

        // Also clears tween_items.
        CloseMainFilter();
    }

    /// <summary>
    /// Undoes every filter and the name search. The base buttons get their colliders and labels
    /// back, and `data` is rebuilt from the saved cards, leaving out cards flagged for the squad
    /// and cards in SquadManager.dataList. The dups counts are not recalculated; the values written
    /// by the last Load_PlayerData stay on the cards.
    /// </summary>
    public void Reset()
    {
        page_index = 0;
        page_count = 1;
        league = null;

        for (int i = 0; i < filter_base_list.Count; i++)
        {
            filter_base_list[i].GetComponent<BoxCollider>().enabled = true;
        }
        // Only buttons 0 to 4 are relabelled; the RESET button's label never changes.
        filter_base_list[0].transform.GetChild(1).GetComponent<UILabel>().text = "QUALITY";
        filter_base_list[1].transform.GetChild(1).GetComponent<UILabel>().text = "POSITION"; ;
        filter_base_list[2].transform.GetChild(1).GetComponent<UILabel>().text = "NATIONALITY"; ;
        filter_base_list[3].transform.GetChild(1).GetComponent<UILabel>().text = "LEAGUE"; ;
        filter_base_list[4].transform.GetChild(1).GetComponent<UILabel>().text = "CLUB"; ;

        data = SaveLoadCards.instance.cardToSave;
        data = data.GroupBy(m => m.Id).Select(m => m.First()).ToList();
        data = data.OrderByDescending(x => x.Rating).ToList();
        data = data.Where(x => !x.active_squad).ToList();
        // Except uses RoundData's equality and also drops any repeated entries from the result.
        data = data.Except(SquadManager.instance.dataList).ToList();

        total_page_count = (data.Count + 12 - 1) / 12;

        SaveLoadCards.instance.playerGrid.cellWidth = 0f;
        SaveLoadCards.instance.playerGrid.cellHeight = 0f;
        SaveLoadCards.instance.playerGrid.enabled = true;

        StartCoroutine(Set_Page(page_index, data));

        UIManager.instance.playername_textInput.value = string.Empty;

        search_sprite.gameObject.SetActive(true);
        delete_search_sprite.gameObject.SetActive(false);
    }

    IEnumerator SetFilterObjects()
    {
        // Pool buttons start hidden at scale 2, the scale that the tween in GetFilterObjects
        // shrinks from.
        for (int i = 0; i < 65; i++)
        {
            GameObject go = NGUITools.AddChild(in_filter_grid.gameObject, base_sprite);
            go.transform.localScale = Vector3.one * 2;
            NGUITools.SetActive(go, false);
            in_filter_base_list.Add(go);
            yield return new WaitForSeconds(0.05f);
        }

    }

    public void OpenBaseFilter()
    {
        // The base buttons grow one after another, 0.1 s apart: 0, 0.1 … 0.5 s.
        Tweener(filter_base_list[0], 0.2f, 0f, Vector3.one);
        for (int i = 1; i < filter_base_list.Count; i++)
        {
            Tweener(filter_base_list[i], 0.2f, (i / 10f), Vector3.one);
        }
        // Hides all pooled buttons and sets their scale back to 2, so the next filter opens from
        // the same starting state.
        for (int i = 0; i < in_filter_base_list.Count; i++)
        {
            in_filter_base_list[i].SetActive(false);
            in_filter_base_list[i].transform.localScale = Vector3.one * 2;
        }

        back_to_main_filters_button.SetActive(false);
    }

    public void CloseBaseFilter()
    {
        // Unlike GetFilterObjects, this shrinks every base button at once and with no delay.
        for (int i = 0; i < filter_base_list.Count; i++)
        {
            Tweener(filter_base_list[i], 0.2f, 0f, Vector3.zero);
        }
        for (int i = 0; i < in_filter_base_list.Count; i++)
        {
            in_filter_base_list[i].SetActive(false);
            in_filter_base_list[i].transform.localScale = Vector3.one * 2;
        }
    }

    public void Tweener(GameObject go, float time, float delay, Vector3 to)
    {
        // TweenScale.Begin tweens from the object's current scale, and the delay is set right
        // after the tween starts.
        TweenScale ts = TweenScale.Begin(go, time, to);
        ts.delay = delay;
    }

    public void OpenMainFilter()
    {
        Tweener(mainFilter, 0.2f, 0f, Vector3.one);
    }

    public void CloseMainFilter()
    {
        Tweener(mainFilter, 0.2f, 0f, Vector3.zero);
        // Clearing this flag stops any Nationality buttons still waiting in GetFilterObjects from
        // showing.
        tween_items = false;
    }

    /// <summary>
    /// Groups by the named property, with groups sorted by key in ascending order; every inner list
    /// has at least one card, which GetFilterObjects reads at index 0. Any other property, "Club"
    /// among them, groups by Id.
    /// </summary>
    public List<List<RoundData>> Separat(List<RoundData> source, string property)
    {
        if (property.Equals("Card_Type"))
        {
            return source.GroupBy(s => s.Card_Type)
                 .OrderBy(g => g.Key)
                 .Select(g => g.ToList())
                 .ToList();
        }
        if (property.Equals("Club_Position"))
        {
            return source.GroupBy(s => s.Club_Position)
                 .OrderBy(g => g.Key)
                 .Select(g => g.ToList())
                 .ToList();
        }
        if (property.Equals("Nationality"))
        {
            return source.GroupBy(s => s.Nationality)
                 .OrderBy(g => g.Key)
                 .Select(g => g.ToList())
                 .ToList();
        }
        if (property.Equals("League"))
        {
            return source.GroupBy(s => s.League)
                 .OrderBy(g => g.Key)
                 .Select(g => g.ToList())
                 .ToList();
        }
        return source.GroupBy(s => s.Id)
             .OrderBy(g => g.Key)
             .Select(g => g.ToList())
             .ToList();
    }

    public List<List<RoundData>> SeparatClub(List<RoundData> source, string property, string league)
    {
        // Keeps only the cards of the given league before grouping by club, sorted by club name.
        return source.Where(q => q.League == league).GroupBy(s => s.Club)
             .OrderBy(g => g.Key)
             .Select(g => g.ToList())
             .ToList();
    }
}
