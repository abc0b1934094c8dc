/*
 * Creates the objects of scene main in code. Build registers the shared prefabs, makes UIRoot with
 * one child per screen and one root object per script, and hand-wires the screen references.
 * FillFields then walks each script's public fields. For an empty reference, Layout builds the
 * nested children that reference needs. Any other empty Unity reference gets a blank object named
 * after the field, under the screen that Homes picks. The static uiRoot and screens are shared
 * state that Build must set before any field is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene main as the editor would have saved it: UIRoot with the screens, one object per
/// script of the game, every reference the scene sets (a blank object named after its field, or
/// the layout whose children the scripts index), the prefabs and textures in Resources, and the
/// 24 formations with their link maps. Art is a blank placeholder.
/// </summary>
public static class SceneMain
{
    /// <summary>The scripts of the game that sit in the scene; the card, badge, hold-button and video-timer scripts sit in prefabs.</summary>
    static readonly Type[] Scripts =
    {
        typeof(PlayerGenerator), typeof(MainMenyManager), typeof(UIManager), typeof(Manager), typeof(MapManager),
        typeof(ChemistryRatingManager), typeof(PlayerComparasion), typeof(HelperUnityEngine), typeof(CardManager),
        typeof(TrashCode), typeof(OptionsManager), typeof(FutSummaryManager), typeof(SaveLoadManager),
        typeof(SaveLoadCards), typeof(FilterManager), typeof(PackManager), typeof(TournamentManager2),
        typeof(ClubConverter), typeof(Program), typeof(MatchSimulator), typeof(Simulator), typeof(SquadManager),
        typeof(StoreManager), typeof(PromoCodeManager), typeof(PlayerManager), typeof(FaceDownloader), typeof(Admob),
        typeof(Test), typeof(Utility),
    };

    /// <summary>
    /// Each name becomes a child of UIRoot in this order. Every value in Homes must be one of these
    /// names, or the screens lookup in FillFields throws KeyNotFoundException.
    /// </summary>
    static readonly string[] Screens =
    {
        "mainMenu", "enterDraft", "FutsummaryPage", "simulateTournament", "matchWindow", "myClub", "myCards",
        "myDrafts", "showSavedDraft", "packsPage", "packShoppage", "store", "squad_building", "squadDraft",
        "squadDraftFilter",
    };

    /// <summary>The screen a script's references sit on ("Script" for all its fields, "Script.field" for one).</summary>
    static readonly Dictionary<string, string> Homes = new Dictionary<string, string>
    {
        { "Manager", "enterDraft" }, { "MapManager", "enterDraft" }, { "ChemistryRatingManager", "enterDraft" },
        { "TrashCode", "enterDraft" }, { "FutSummaryManager", "FutsummaryPage" }, { "SaveLoadManager", "showSavedDraft" },
        { "SaveLoadManager.Draft_Grid", "myDrafts" }, { "FilterManager", "myCards" }, { "SaveLoadCards", "myCards" },
        { "PackManager", "packsPage" }, { "PackManager.pack_shop_grid_regular", "packShoppage" },
        { "PackManager.pack_shop_grid_limited", "packShoppage" }, { "TournamentManager2", "simulateTournament" },
        { "TournamentManager2.PlayerA", "matchWindow" }, { "TournamentManager2.PlayerB", "matchWindow" },
        { "TournamentManager2.GridPlayerA", "matchWindow" }, { "TournamentManager2.GridPlayerB", "matchWindow" },
        { "TournamentManager2.Timer", "matchWindow" }, { "TournamentManager2.ScoreALabel", "matchWindow" },
        { "TournamentManager2.ScoreBLabel", "matchWindow" }, { "TournamentManager2.FinishLabel", "matchWindow" },
        { "TournamentManager2.button_play", "matchWindow" }, { "TournamentManager2.button_continue", "matchWindow" },
        { "Program.playMatchButton", "matchWindow" }, { "Program.continueButton", "matchWindow" },
        { "MatchSimulator", "matchWindow" }, { "Program", "simulateTournament" }, { "Simulator", "simulateTournament" },
        { "StoreManager", "store" }, { "PromoCodeManager", "store" }, { "SquadManager", "squadDraft" },
        { "SquadManager.squad_grid", "squad_building" }, { "SquadManager.rewardWindow", "squad_building" },
        { "UIManager", "enterDraft" }, { "UIManager.gold_label", "mainMenu" }, { "UIManager.gold_label_pack_shop", "packShoppage" },
        { "UIManager.gold_label_store", "store" }, { "UIManager.gold_label_squad_building", "squad_building" },
        { "UIManager.page_count", "myCards" }, { "UIManager.playername_textInput", "myCards" },
        { "UIManager.FinalRoundStats", "simulateTournament" }, { "UIManager.startMatchLabel", "matchWindow" },
        { "UIManager.backButton", "FutsummaryPage" }, { "UIManager.simulate", "FutsummaryPage" },
        { "UIManager.settingWindow_savedDraft", "showSavedDraft" }, { "UIManager.settingWindow_squadbuilding", "squadDraft" },
        { "UIManager.back_button_squad_cards", "myCards" }, { "MainMenyManager", "enterDraft" },
        { "MainMenyManager.back_button_mycards", "myCards" }, { "MainMenyManager.back_button_mycards_squad_draft", "myCards" },
    };

    /// <summary>References the scene saves inactive: the scripts turn them on.</summary>
    static readonly HashSet<string> StartInactive = new HashSet<string>
    {
        "Manager.modalPrefab", "Manager.formationModalPrefab", "Manager.randomFormation", "UIManager.finishButton",
        "UIManager.backButton", "UIManager.startMatchLabel", "FaceDownloader.download_window", "PackManager.finishButton",
        "PackManager.fire_works", "TournamentManager2.button_continue", "TournamentManager2.FinishLabel",
        "MatchSimulator.FinishLabel", "Program.continueButton", "SquadManager.rewardButtons",
    };

    /// <summary>
    /// Set by Build and read by FillFields and Layout; it stays null until Build runs.
    /// </summary>
    static GameObject uiRoot;
    /// <summary>
    /// Screen objects by name, so that a Homes value turns into its parent object.
    /// </summary>
    static Dictionary<string, GameObject> screens;

    /// <summary>
    /// Order matters here. Resources are registered before anything is built. The hand-set
    /// references are assigned before FillFields, whose skip of non-empty fields then keeps them.
    /// Fields are filled last, because Layout reaches into screens and into fields already filled.
    /// </summary>
    public static void Build()
    {
        RegisterResources();
        uiRoot = new GameObject("UIRoot");
        screens = new Dictionary<string, GameObject>();
        foreach (string name in Screens)
        {
            GameObject screen = Child(uiRoot, name);
            // Only mainMenu starts active; every other screen is saved switched off.
            screen.SetActive(name == "mainMenu");
            screens[name] = screen;
        }
        Dictionary<Type, MonoBehaviour> scripts = new Dictionary<Type, MonoBehaviour>();
        // Each script sits on its own root-level object named after its type, not under UIRoot.
        foreach (Type type in Scripts) scripts[type] = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);

        MainMenyManager menu = (MainMenyManager)scripts[typeof(MainMenyManager)];
        // Only fields whose names match a screen exactly are set; a name with no matching public
        // field is skipped silently. matchWindow is left out here and goes to UIManager instead.
        foreach (string name in Screens.Where(s => s != "matchWindow")) SetField(menu, name, screens[name]);
        // myCards is handed to the menu under a second field name as well.
        menu.myCardsSquadDraft = screens["myCards"];
        UIManager ui = (UIManager)scripts[typeof(UIManager)];
        ui.matchWindow = screens["matchWindow"];
        ui.simulatePanel = screens["simulateTournament"];
        ui.futSummaryPanel = screens["FutsummaryPage"];
        ((Manager)scripts[typeof(Manager)]).UIRoot = uiRoot;
        ((OptionsManager)scripts[typeof(OptionsManager)]).playerGeneretaor = scripts[typeof(PlayerGenerator)].gameObject;
        // These two children are made by name only and are stored in no field.
        Child(screens["showSavedDraft"], "sub_menu_saved");
        Child(screens["showSavedDraft"], "res_menu_saved");

        // Layout only reads the script's own fields, so the order in which scripts are filled does
        // not matter.
        foreach (MonoBehaviour script in scripts.Values) FillFields(script);
    }

    /// <summary>
    /// Sets a public field by name through reflection. A missing field is ignored, and a value of
    /// the wrong type makes SetValue throw.
    /// </summary>
    static void SetField(object target, string name, object value)
    {
        FieldInfo f = target.GetType().GetField(name);
        if (f != null) f.SetValue(target, value);
    }

    /// <summary>Gives every reference the scene would set, and that is still empty, its object.</summary>
    static void FillFields(MonoBehaviour script)
    {
        string owner = script.GetType().Name;
        // DeclaredOnly leaves out inherited fields, so a script only gets references it declares
        // itself; non-public fields are never touched.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // Fields marked HideInInspector are skipped. A field that already holds a Unity
            // object, such as one set by Build, is kept.
            if (f.IsDefined(typeof(HideInInspector)) || f.GetValue(script) is UnityEngine.Object) continue;
            string key = owner + "." + f.Name;
            // The home is looked up first for "Script.field", then for "Script", and falls back to
            // mainMenu. For example, UIManager.gold_label goes to mainMenu, UIManager.finishButton
            // falls to the UIManager entry (enterDraft), and a PlayerGenerator field lands on
            // mainMenu.
            GameObject home = screens[Homes.TryGetValue(key, out string h) || Homes.TryGetValue(owner, out h) ? h : "mainMenu"];
            object value = Layout(key, home, f.Name, script);
            // Only Unity object fields get a default; ints, strings and other plain fields stay as
            // they are unless Layout returned something for them.
            if (value == null && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
            {
                // A texture gets no GameObject at all, just a 64 by 64 texture named after the
                // field.
                if (f.FieldType == typeof(Texture2D)) value = new Texture2D(64, 64) { name = f.Name };
                else value = Blank(home, f.Name, f.FieldType);
            }
            // No Layout entry and not a Unity type, so nothing is assigned.
            if (value == null) continue;
            // Each StartInactive key must resolve to a GameObject or a Component, since the object
            // switched off is either the value itself or the object holding it.
            if (StartInactive.Contains(key)) (value as GameObject ?? ((Component)value).gameObject).SetActive(false);
            f.SetValue(script, value);
        }
    }

    /// <summary>A blank object named after its field, holding the component the field asks for.</summary>
    static object Blank(GameObject parent, string name, Type type)
    {
        // The object goes under the field's home screen and is named after the field.
        GameObject go = Child(parent, name);
        // GameObject and Transform come straight from the new object, which always has a
        // Transform; any other type is taken if present, else added.
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    /// <summary>The references whose children the scripts index.</summary>
    static object Layout(string key, GameObject home, string name, MonoBehaviour script)
    {
        // Keys have the form "Script.field". Any key not listed returns null, so FillFields falls
        // back to a blank or leaves the field alone.
        switch (key)
        {
            // Both arrays come from Formations.All in the same order, so index i of
            // formationsPrefab and index i of MapManager.map describe the same formation.
            case "Manager.formationsPrefab": return Formations.All.Select(f => FormationPrefab(f.Name, f.Slots)).ToArray();
            case "MapManager.map": return Formations.All.Select(f => MapPrefab(f.Name, f.Slots)).ToArray();
            case "Manager.modalPrefab":
                {
                    // Children in order: title (holding sprite), hold with Hold_Press, then grid.
                    // StartInactive later switches the whole modal off.
                    GameObject modal = Child(home, name, typeof(UIWidget));
                    Child(Child(modal, "title"), "sprite", typeof(UISprite));
                    Child(modal, "hold", typeof(UIEventTrigger), typeof(Hold_Press));
                    Child(modal, "grid", typeof(UIGrid));
                    return modal;
                }
            case "Manager.formationModalPrefab":
                {
                    GameObject modal = Child(home, name, typeof(UIWidget));
                    Child(modal, "title");
                    Child(modal, "frame");
                    Child(modal, "grid", typeof(UIGrid));
                    return modal;
                }
            // Seven SUB slots here and five RES slots below, numbered from 1.
            case "Manager.subGrid": return BenchPrefab(name, "SUB", 7);
            case "Manager.resGrid": return BenchPrefab(name, "RES", 5);
            case "SaveLoadCards.dataObjects":
                {
                    // Reads playerGrid on the same script, so that field must already hold an
                    // object when this key is reached. The twelve cards are made inactive under it
                    // and handed over as a List.
                    GameObject grid = ((SaveLoadCards)script).playerGrid.gameObject;
                    return Enumerable.Range(0, 12).Select(i => { GameObject c = Card(grid, "card" + i); c.SetActive(false); return c; }).ToList();
                }
            // Parented to UIRoot itself rather than a screen, so hiding a screen never hides it;
            // StartInactive switches it off instead.
            case "FaceDownloader.download_window": return Child(uiRoot, name);
            // This and the next key read download_window, which must already have been filled
            // earlier in the same pass.
            case "FaceDownloader.download_count_label": return Child(((FaceDownloader)script).download_window, name, typeof(UILabel)).GetComponent<UILabel>();
            case "FaceDownloader.boxCollider": return Child(((FaceDownloader)script).download_window, name, typeof(UIWidget)).GetComponent<UIWidget>();
            case "PackManager.pack_object": return Prefab(name, typeof(UISprite), typeof(UIEventTrigger));
            case "PackManager.pack_item":
                {
                    GameObject item = Prefab(name);
                    Child(item, "sprite", typeof(UISprite));
                    GameObject info = Child(item, "info");
                    Child(info, "name", typeof(UILabel));
                    Child(Child(info, "description"), "text", typeof(UILabel));
                    GameObject coin = Child(info, "coin", typeof(UIEventTrigger));
                    Child(coin, "icon", typeof(UISprite));
                    Child(coin, "price", typeof(UILabel));
                    // The video child carries its own collider, so UIEventTrigger only fires on it
                    // while that collider is enabled.
                    GameObject video = Child(info, "video", typeof(UIEventTrigger), typeof(BoxCollider), typeof(VideoTimer));
                    Child(video, "label", typeof(UILabel));
                    return item;
                }
            case "PackManager.billboardLeft":
            case "PackManager.billboardRight":
                {
                    GameObject board = Child(home, name);
                    Child(board, "back");
                    Child(board, "frame");
                    Child(board, "light");
                    Child(board, "rating", typeof(UILabel));
                    Child(board, "nation", typeof(UISprite));
                    Child(board, "badge", typeof(UITexture), typeof(DownloadClubImage));
                    return board;
                }
            case "PackManager.finishButton": return Child(home, name, typeof(UIEventTrigger));
            case "SquadManager.challenge_item":
                {
                    GameObject item = Prefab(name, typeof(BoxCollider), typeof(UIEventTrigger));
                    Child(item, "sprite", typeof(UISprite));
                    GameObject info = Child(item, "info");
                    Child(info, "title", typeof(UILabel));
                    Child(Child(info, "description"), "text", typeof(UILabel));
                    GameObject reward = Child(info, "reward");
                    Child(reward, "icon");
                    Child(reward, "coins", typeof(UILabel));
                    Child(reward, "pack", typeof(UILabel));
                    Child(reward, "packSprite", typeof(UISprite));
                    Child(item, "frame");
                    // The finished marker starts switched off.
                    Child(item, "finished", typeof(UISprite)).SetActive(false);
                    return item;
                }
            case "SquadManager.req": return Prefab(name, typeof(UILabel));
            case "SquadManager.rewardWindow":
                {
                    GameObject window = Child(home, name, typeof(UIWidget));
                    // The window is saved fully transparent.
                    window.GetComponent<UIWidget>().alpha = 0;
                    return window;
                }
            case "SquadManager.challengeSprite":
            case "SquadManager.finishSprite":
            case "SquadManager.finishLabel":
                {
                    // These read rewardWindow, so it must already be filled. finishLabel becomes a
                    // UILabel and the other two a UISprite; each starts invisible at three times
                    // its size.
                    UIWidget reveal = (UIWidget)Blank(((SquadManager)script).rewardWindow, name, name == "finishLabel" ? typeof(UILabel) : typeof(UISprite));
                    reveal.alpha = 0;
                    reveal.transform.localScale = Vector3.one * 3;
                    return reveal;
                }
            case "SquadManager.rewardButtons":
                {
                    // Also placed under rewardWindow, with a back child and a clickable continue
                    // child.
                    GameObject buttons = Child(((SquadManager)script).rewardWindow, name);
                    Child(buttons, "back");
                    Child(buttons, "continue", typeof(UIEventTrigger));
                    return buttons;
                }
            case "FilterManager.base_filter_prefab":
                {
                    GameObject button = Prefab(name, typeof(UIEventTrigger), typeof(BoxCollider));
                    Child(button, "sprite", typeof(UISprite));
                    Child(button, "label", typeof(UILabel));
                    return button;
                }
            case "FilterManager.base_sprite":
                {
                    GameObject value = Prefab(name, typeof(UISprite), typeof(UIEventTrigger));
                    Child(value, "name", typeof(UILabel));
                    Child(value, "count", typeof(UILabel));
                    Child(value, "detail", typeof(UILabel));
                    Child(value, "badge", typeof(UITexture), typeof(PlayerClub));
                    return value;
                }
            case "SaveLoadManager.savedDraftPrefab":
                {
                    GameObject entry = Prefab(name, typeof(UIEventTrigger));
                    Child(entry, "total", typeof(UILabel));
                    Child(entry, "date", typeof(UILabel));
                    return entry;
                }
            case "TournamentManager2.LevelBottom":
            case "TournamentManager2.LevelTop":
                {
                    GameObject level = Child(home, name);
                    // Each level holds three round grids, round0 to round2, returned as a UIGrid
                    // array.
                    return Enumerable.Range(0, 3).Select(i => Child(level, "round" + i, typeof(UIGrid)).GetComponent<UIGrid>()).ToArray();
                }
            case "TournamentManager2.LevelD": return Child(home, name, typeof(UIGrid));
            case "TournamentManager2.match_spot":
                {
                    GameObject spot = Prefab(name, typeof(UIGrid));
                    Child(Child(spot, "teamA"), "badge", typeof(UISprite));
                    Child(Child(spot, "teamB"), "badge", typeof(UISprite));
                    return spot;
                }
            case "TournamentManager2.final_spot":
                {
                    GameObject spot = Prefab(name);
                    Child(spot, "badge", typeof(UISprite));
                    return spot;
                }
            case "Program.parents":
                {
                    GameObject bracket = Child(home, "badgeBracket");
                    // Twelve grids under a shared badgeBracket object; only their transforms are
                    // stored.
                    return Enumerable.Range(0, 12).Select(i => Child(bracket, "parent" + i, typeof(UIGrid)).transform).ToArray();
                }
            case "Program.club": return Prefab(name, typeof(UITexture), typeof(PlayerClub));
            case "Simulator.club": return Prefab(name, typeof(UITexture), typeof(PlayerClub));
            case "Simulator.roundsPrefab":
                {
                    GameObject bracket = Child(home, "seedBracket");
                    // Ten rounds under seedBracket, again stored as transforms.
                    return Enumerable.Range(0, 10).Select(i => Child(bracket, "round" + i, typeof(UIGrid)).transform).ToArray();
                }
            case "MatchSimulator.PlayerA":
            case "MatchSimulator.PlayerB": return Child(home, name, typeof(UITexture), typeof(PlayerClub)).GetComponent<UITexture>();
            case "StoreManager.playedDrafts": return Child(home, name, typeof(UILabel), typeof(UIEventTrigger)).GetComponent<UILabel>();
            case "UIManager.simulate":
                {
                    GameObject button = Child(home, name, typeof(UIEventTrigger), typeof(BoxCollider));
                    // With its collider off, UIEventTrigger ignores clicks on this button until
                    // the collider is enabled.
                    button.GetComponent<BoxCollider>().enabled = false;
                    return button;
                }
            case "HelperUnityEngine.modelPrefab": return Prefab(name);
        }
        return null;
    }

    static void RegisterResources()
    {
        // Five card prefabs share one layout. Passing a null parent makes each a root-level prefab
        // rather than a child.
        foreach (string card in new[] { "player", "TopPlayer", "MatchPlayerL", "MatchPlayerR", "best_player_pack" })
            Resources.Register("Players/" + card, Card(null, card));

        GameObject pick = Prefab("Player", typeof(UIWidget), typeof(UIEventTrigger));
        // Saved transparent, like the Formation prefab below.
        pick.GetComponent<UIWidget>().alpha = 0;
        Child(pick, "club", typeof(UILabel));
        // The pick card's six card children sit under card/holder, without the caption and copies
        // children a full Card has.
        GameObject holder = Child(Child(pick, "card", typeof(UISprite)), "holder");
        CardChildren(holder);
        Child(pick, "league", typeof(UILabel));
        Child(pick, "nation", typeof(UILabel));
        Resources.Register("UI/Player", pick);

        GameObject formation = Prefab("Formation", typeof(UIWidget), typeof(UIEventTrigger));
        formation.GetComponent<UIWidget>().alpha = 0;
        Child(formation, "label", typeof(UILabel));
        Child(formation, "preview");
        Resources.Register("UI/Formation", formation);

        // One sprite prefab per formation, registered under FormationPeak/ followed by its name
        // and " Peak".
        foreach (var f in Formations.All) Resources.Register("FormationPeak/" + f.Name + " Peak", Prefab(f.Name + " Peak", typeof(UISprite)));
        Resources.Register("player_empty", new Texture2D(64, 64) { name = "player_empty" });
    }

    /// <summary>
    /// A card: sprite and trigger on the root; children 0 name, 1 rating, 2 position, 3 face,
    /// 4 nation, 5 badge, 6 caption (or the "new" marker), 7 the copies badge.
    /// </summary>
    static GameObject Card(GameObject parent, string name)
    {
        // A null parent gives a top-level prefab; otherwise the card is a child, as with the
        // SaveLoadCards grid cards.
        GameObject card = parent == null ? Prefab(name, typeof(UISprite), typeof(UIEventTrigger)) : Child(parent, name, typeof(UISprite), typeof(UIEventTrigger));
        CardChildren(card);
        Child(card, "caption", typeof(UILabel));
        // copies holds circle, which holds the count label.
        Child(Child(Child(card, "copies", typeof(UISprite)), "circle"), "count", typeof(UILabel));
        return card;
    }

    /// <summary>
    /// Adds children 0 to 5 in this fixed order; Card and the Player prefab both rely on it.
    /// </summary>
    static void CardChildren(GameObject card)
    {
        Child(card, "name", typeof(UILabel));
        Child(card, "rating", typeof(UILabel));
        Child(card, "position", typeof(UILabel));
        Child(card, "face", typeof(UITexture), typeof(DownloadImage));
        Child(card, "nation", typeof(UISprite));
        Child(card, "badge", typeof(UITexture), typeof(DownloadClubImage));
    }

    /// <summary>A formation: 11 slots, each a trigger and sprite whose label (child 0, child 0) is the base position code.</summary>
    static GameObject FormationPrefab(string name, string[] slots)
    {
        GameObject formation = Prefab(name);
        foreach (string slot in slots)
        {
            // A slot string is split on spaces. The first word names the slot, the second is its
            // label text, and the rest name linked slots. For example, "a b c d" gives child a
            // labelled b here, and in MapPrefab child a holding sprites c and d.
            string[] words = slot.Split(' ');
            GameObject go = Child(formation, words[0], typeof(UIEventTrigger), typeof(UISprite));
            // label is the slot's first child and text is label's first child: the child 0, child
            // 0 path the summary names.
            Child(Child(go, "label"), "text", typeof(UILabel)).GetComponent<UILabel>().text = words[1];
        }
        return formation;
    }

    /// <summary>A link map: a child per slot, holding a line sprite named after each slot it links to.</summary>
    static GameObject MapPrefab(string name, string[] slots)
    {
        GameObject map = Prefab(name + " Map");
        foreach (string slot in slots)
        {
            string[] words = slot.Split(' ');
            GameObject go = Child(map, words[0]);
            // Words from the third on become line sprites; a slot with only two words gets none.
            foreach (string link in words.Skip(2)) Child(go, link, typeof(UISprite));
        }
        return map;
    }

    static GameObject BenchPrefab(string name, string prefix, int count)
    {
        GameObject grid = Prefab(name, typeof(UIPanel));
        GameObject slots = Child(grid, "slots", typeof(UIGrid));
        // Names run from prefix1 to prefixN, starting at 1.
        for (int i = 1; i <= count; i++) Child(slots, prefix + i, typeof(UIEventTrigger), typeof(UISprite));
        return grid;
    }

    /// <summary>
    /// Top-level objects come from Engine.Prefab; components are added in the order given.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Engine.Prefab(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // Needs a non-null parent; root objects go through Prefab instead.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
