// The runner: plays the Unity player's part. It creates the first scene's object holding Init, runs frames,
// takes input commands one a line (see README), and places a plain placeholder map (with a tavern and a workshop) when
// a map level loads, the title scene's menu when the game shows it, and the few HUD objects that the Inspector sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IxveVel.InternalGameCode;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Runner
{
    /// <summary>
    /// Each handler is removed before it is added, so calling Start again never runs a handler
    /// twice per load; the re-adds also keep the handlers in this listed order.
    /// </summary>
    public static GameObject Start()
    {
        StandInPlayer.LevelLoaded -= PlacePlaceholderMap;
        StandInPlayer.LevelLoaded += PlacePlaceholderMap;
        StandInPlayer.LevelLoaded -= PlaceHudScenes;
        StandInPlayer.LevelLoaded += PlaceHudScenes;
        StandInPlayer.LevelLoaded -= PlaceHUDSceneObjects;
        StandInPlayer.LevelLoaded += PlaceHUDSceneObjects;
        GameObject init = new GameObject("Init");
        init.AddComponent<Init>();
        return init;
    }

    /// <summary>
    /// The object must already exist at the path, or Find returns null and this throws. An existing
    /// component is reused, so placing twice never doubles it.
    /// </summary>
    static T Place<T>(string path) where T : Component
    {
        GameObject placed = GameObject.Find(path);
        return placed.GetComponent<T>() ?? placed.AddComponent<T>();
    }

    /// <summary>
    /// Stops early once the game asks to quit; a count of zero or less runs no frame.
    /// </summary>
    public static void RunFrames(int count)
    {
        for (int i = 0; i < count && !StandInPlayer.QuitRequested; i++)
        {
            StandInPlayer.RunFrame();
        }
    }

    // One command line; false once the game has quit.
    public static bool Execute(string line, TextWriter output)
    {
        // Splits on whitespace but keeps a double-quoted run as one word without its quotes: click
        // "New Game" gives ["click", "New Game"].
        string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        // A blank line or a line starting with # runs nothing and only reports whether the game is
        // still running.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return !StandInPlayer.QuitRequested;
        }
        // Everything after the command word, with outer quotes removed: click "Load Game" gives
        // Load Game.
        string rest = line.Trim().Substring(words[0].Length).Trim().Trim('"');
        switch (words[0])
        {
            case "frames":
                RunFrames(int.Parse(words[1]));
                break;
            case "key":
                // One frame is run so that the game's Update sees the pressed keys.
                StandInPlayer.PressKeys(words.Skip(1).Select(StandInPlayer.ParseKey).ToArray());
                RunFrames(1);
                break;
            case "send":
                GameObject target = Find(words[1]);
                // Words after the method name are joined into one argument. "true" or "false" in
                // any case is sent as a bool, anything else as a string: send Obj Show true sends
                // the bool true.
                if (words.Length > 3)
                {
                    string arg = string.Join(" ", words.Skip(3));
                    bool flag;
                    target.SendMessage(words[2], bool.TryParse(arg, out flag) ? (object)flag : arg);
                }
                else
                {
                    target.SendMessage(words[2]);
                }
                RunFrames(1);
                break;
            case "click":
                // Takes the first uGUI Button with a Text child whose text equals the caption
                // exactly. With no such button, the caption click is left to StandInPlayer.
                Button shown = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentsInChildren<Text>().Any(t => t.text == rest));
                if (shown != null)
                {
                    // the click lands in the next frame, once the scene it shows has started
                    RunFrames(1);
                    shown.OnPointerClick();
                }
                else
                {
                    StandInPlayer.ClickCaption(rest);
                }
                RunFrames(1);
                break;
            case "point":
                // No frame is run here, and Find may return null for a PATH#N past the last entry.
                StandInPlayer.PointAt(Find(rest));
                break;
            case "move":
                StandInPlayer.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0f));
                RunFrames(1);
                break;
            case "mouse":
                // Usage is mouse BUTTON down|up|click [KEYS]. Any word other than "up" presses and
                // any word other than "down" releases, so "click" spans two frames, and the held
                // keys are pressed on each frame.
                int button = int.Parse(words[1]);
                KeyCode[] held = words.Skip(3).Select(StandInPlayer.ParseKey).ToArray();
                if (words[2] != "up")
                {
                    StandInPlayer.SetMouseButton(button, true);
                    StandInPlayer.PressKeys(held);
                    RunFrames(1);
                }
                if (words[2] != "down")
                {
                    StandInPlayer.SetMouseButton(button, false);
                    StandInPlayer.PressKeys(held);
                    RunFrames(1);
                }
                break;
            case "wheel":
                StandInPlayer.Wheel(Number(words[1]));
                RunFrames(1);
                break;
            case "type":
                // a player types only into a field that is shown and open
                InputField field = GameObject.Find(words[1]).GetComponent<InputField>();
                // Text is appended to what the field already holds, with no separator.
                if (field.IsActive() && field.interactable)
                {
                    field.text += string.Join(" ", words.Skip(2));
                }
                RunFrames(1);
                break;
            case "slide":
                // Setting value through the property clamps it to the slider's range and raises
                // onValueChanged, as a drag would.
                GameObject.Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                RunFrames(1);
                break;
            case "trigger":
                // story triggers on a sector of the next map to load, as its scene's hotspot names them
                if (!SectorTriggers.ContainsKey(words[1]))
                {
                    SectorTriggers[words[1]] = new List<string>();
                }
                SectorTriggers[words[1]].AddRange(words.Skip(2));
                break;
            case "screen":
                foreach (string text in StandInPlayer.ScreenLines())
                {
                    output.WriteLine("| " + text);
                }
                break;
            default:
                // Nothing runs for an unknown command, not even a frame.
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !StandInPlayer.QuitRequested;
    }

    // PATH#N: the Nth (from 1) of the objects at PATH under one parent, as the clones of one prefab are (the task wheel's entries).
    static GameObject Find(string path)
    {
        // Only the last # splits, so a # earlier in the path stays part of the name.
        int hash = path.LastIndexOf('#');
        if (hash < 0)
        {
            return GameObject.Find(path);
        }
        // Finds one object at the path, then counts its parent's children that share its name.
        // Entries#2 is the second such child; an index past the end, or an object with no parent,
        // gives null.
        Transform first = GameObject.Find(path.Substring(0, hash)).transform;
        return first.parent?.Cast<Transform>().Where(t => t.name == first.name).ElementAtOrDefault(int.Parse(path.Substring(hash + 1)) - 1)?.gameObject;
    }

    static float Number(string text)
    {
        // The invariant culture makes "1.5" parse the same whatever the machine's locale.
        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    // The HUD scenes are not written either: as each loads, the objects that the code reaches by their scripts are
    // placed, set as their scene would: the battle screen's item box, a shield for each side and a close button on its
    // win and lose panels; the recruitment screen's class buttons and close button; the workshop screen's script, its close button and
    // the Yes/No of its switch confirmation, hidden until asked; the character screen's script and close button; the
    // victory/defeat screen's buttons; the tutorial's boxes; the character selection screen's script, buttons and slots.
    static void PlaceHUDSceneObjects(string sceneName)
    {
        switch (sceneName)
        {
            case "BattleScreen":
                Place<ItemBox>("BattleScreen UI Root");
                // Only the allies' shield is flagged; the enemies' shield keeps the default.
                Place<CombatShieldsScript>("BattleScreen UI Root/Panel/AlliesShield").IsAlliesShield = true;
                Place<CombatShieldsScript>("BattleScreen UI Root/Panel/EnemiesShield");
                Place<BattleScreenCloseButton>("BattleScreen UI Root/Panel/WINBorder/CloseButton");
                Place<BattleScreenCloseButton>("BattleScreen UI Root/Panel/LOSEBorder/CloseButton");
                break;
            case "RecruitementScreen":
                foreach (GenericCharacterArchetype archetype in Enum.GetValues(typeof(GenericCharacterArchetype)))
                {
                    // Each class button is found by its enum name and given the enum's int value
                    // as its index.
                    Place<OnSelectedClassInRecruitmentMenu>("UIRootRecruitementScreen/ClipPanel/ClassSelection/" + archetype).charTypeIndex = (int)archetype;
                    Place<UILabel>("UIRootRecruitementScreen/ClipPanel/ClassSelection/" + archetype + "/Label").text = archetype.ToString();
                }
                Place<RecruitScreenCloseButton>("UIRootRecruitementScreen/ClipPanel/CloseButton");
                break;
            case "WorkshopScreen":
                Place<WorkshopScreenScript>("UIRootCraftingScreen");
                Place<WorkshopScreenCloseButton>("UIRootCraftingScreen/ClipPanel/CloseButton");
                Place<AutoButton>("UIRootCraftingScreen/ClipPanel/Panel/ButtonYes").Type = AutoButtonType.CraftingScreenModalYes;
                Place<AutoButton>("UIRootCraftingScreen/ClipPanel/Panel/ButtonNo").Type = AutoButtonType.CraftingScreenModalNo;
                // The panel is hidden only after its buttons are placed, because GameObject.Find
                // does not see inactive objects.
                GameObject.Find("UIRootCraftingScreen/ClipPanel/Panel").SetActive(false);
                break;
            case "CharacterScreen":
                Place<CharacterScreenScript>("UIRootCharacterScreen");
                Place<AutoButton>("UIRootCharacterScreen/ClipPanel/CloseButton").Type = AutoButtonType.CloseCharacterScreen;
                break;
            case "Victory_defeat_screen":
                Place<AutoButton>("VictoryScreenUIRoot/ContinueButton").Type = AutoButtonType.ContinueVictoryOrDefeat;
                // The defeat buttons are named after their AutoButtonType values.
                foreach (AutoButtonType type in new[] { AutoButtonType.MainMenu, AutoButtonType.RestartLevel, AutoButtonType.LoadAutosave, AutoButtonType.LoadGame })
                {
                    Place<AutoButton>("VictoryScreenUIRoot/Defeat_screen/" + type).Type = type;
                }
                break;
            case "Dashboard":
                // the dashboard's and the report screen's NGUI buttons whose AutoButton type the Inspector sets
                foreach (AutoButtonType type in new[] { AutoButtonType.ItemsListButton, AutoButtonType.CharactersListButton, AutoButtonType.ObjectiveScreenButton, AutoButtonType.CharacterScreen })
                {
                    // The end-of-turn button is placed separately, in PlaceHudScenes.
                    Place<AutoButton>("HUDDashboardRoot/" + type).Type = type;
                }
                break;
            case "ReportScreen":
                Place<AutoButton>("ReportScreenUIRoot/ReportScreen/CloseReportScreen").Type = AutoButtonType.CloseReportScreen;
                break;
            case "TextTuto":
                // the tutorial's boxes, each with the text box that a click goes on with, hidden until their step
                var boxes = new[] { "Select_01", "Select_02", "Select_03", "Combat_01", "Combat_02", "Combat_03", "Combat_04", "Combat_05",
                    "Pressure_01", "Pressure_03", "Blocker_01", "Blocker_02", "Blocker_03", "Fortifications_01", "Fortifications_02",
                    "Fortifications_03", "Fortifications_04", "Healing_01", "Healing_02", "Healing_04", "Healing_05", "Healing_06",
                    "Recruiting_01", "Recruiting_02", "Recruiting_03", "Recruiting_04", "Recruiting_05", "Map01_Intro_01", "Map01_Intro_02",
                    "Map01_Rally_01", "Map01_Rally_02", "Map01_Rally_03", "Map01_Rally_04", "Map01_Food_01", "Map01_Leadership_01", "Map01_Scraps_01" };
                foreach (string box in boxes)
                {
                    // made, not found: the game asks whether a box has its click script yet
                    GameObject tutorial = new GameObject("Tutorial_" + box);
                    // TextTutoRoot must already exist. Each box gets a TextBox child whose label
                    // shows the box's own name.
                    tutorial.transform.parent = GameObject.Find("TextTutoRoot").transform;
                    GameObject text = new GameObject("TextBox");
                    text.transform.parent = tutorial.transform;
                    text.AddComponent<UILabel>().text = tutorial.name;
                }
                break;
            case "CharacterSelectionScreen":
                const string selection = "UIRootCharacterSelectionScreen/ClipPanel/";
                Place<CharacterSelectionScreenScript>("UIRootCharacterSelectionScreen");
                Place<CharacterSelectionScreenStartButton>(selection + "StartButton");
                Place<CharacterSelectionScreenLeftArrowButton>(selection + "CharacterScreenMenu/LeftArrow");
                Place<CharacterSelectionScreenRightArrowButton>(selection + "CharacterScreenMenu/RightArrow");
                Place<UILabel>(selection + "CharacterScreenMenu/ButtonSelect/Label");
                Place<CharacterSelectionScreenSelectButton>(selection + "CharacterScreenMenu/ButtonSelect");
                // the portrait slots of the characters to transfer, all named "Texture", and the empty slot's image
                Texture2D empty = new Texture2D();
                Place<UITexture>(selection + "SelectionList/BaseToken").mainTexture = empty;
                // Ten slots are made, each with a portrait button.
                for (int i = 0; i < 10; i++)
                {
                    GameObject slot = new GameObject("Texture");
                    slot.transform.parent = GameObject.Find(selection + "SelectionList").transform;
                    slot.AddComponent<UITexture>().mainTexture = empty;
                    slot.AddComponent<CharacterSelectionScreenPortraitButton>();
                }
                break;
        }
    }

    // The sector each level's own code looks up by name first (the tutorial's boss sector, the win checks): the last one.
    static readonly Dictionary<string, string> NamedSectors = new Dictionary<string, string>
    {
        { "Map0", "Sector 11" }, { "Map1", "GenericSectorCity06" }, { "Map02", "DockSector017" }, { "Map03", "Sector 37" },
        { "Map04", "sector43" }, { "Map05", "Sector37" }, { "Map7", "Sector15" },
    };

    // The other sectors that each level's code names: win checks, story triggers, the old man's sky (a parent object).
    static readonly Dictionary<MapLevels, string[]> OtherNamedSectors = new Dictionary<MapLevels, string[]>
    {
        { MapLevels.Level01, new[] { "GenericSectorCity07", "GenericSectorCity08", "GenericSectorCity09", "GenericSectorCity10",
            "GenericSectorCity11", "GenericSectorCity12" } },
        { MapLevels.Level02, new[] { "GenericSectorCity15", "Elevator_Sector12", "Elevator_Sector02" } },
        { MapLevels.Level03, new[] { "Sector 01" } },
        { MapLevels.Level04, new[] { "sector19", "sector42", "sector44", "sector45", "sector46", "sector47", "sector48", "sector53",
            "OLDMANINTHESKY/SkySector01" } },
        { MapLevels.Level05, new[] { "Sector12" } },
        { MapLevels.Level06, new[] { "Sector02", "Sector03", "Sector07", "Sector43", "Sector47", "Sector52" } },
        { MapLevels.Level07, new[] { "Sector02", "Sector21", "Sector47", "Sector61" } },
    };

    // Trigger names a run or test puts on sectors of the next map level (by sector name), as a scene's hotspots hold them.
    public static readonly Dictionary<string, List<string>> SectorTriggers = new Dictionary<string, List<string>>();

    // The tutorial maps' scenes hold their tutorial's story triggers, so that a new game starts the tutorial; Map02's
    // and Map6's hold the triggers that the objectives screen looks up by type, each on a sector past the start.
    static readonly (string Map, string Sector, string Trigger)[] SceneTriggers =
    {
        ("Map0", "Sector01", "Map0StoryPreamble"), ("Map0", "Sector01", "Map0StoryObjectives"), ("Map0", "Sector02", "Map0StoryMulti"),
        ("Map0", "Sector03", "Map0StoryMeregan"), ("Map0", "TavernSector", "Map0StoryTavern"), ("Map0", "FortifySector", "Map0StoryFortify"),
        ("Map1", "Sector01", "Map01StoryIntro"), ("Map1", "Sector02", "Map01TutorialRally"),
        ("Map02", "Elevator_Sector02", "Map02StoryPlug"), ("Map6", "Sector04", "Map06StoryMeregan"), ("Map6", "Sector52", "Map06StoryEldrich"),
    };

    // The map scenes are not written: a map level gets a few linked sectors and the other sectors its code names, the
    // first one secured and the starting hotspot holding the level's init trigger, enemies on the others.
    static void PlacePlaceholderMap(string levelName)
    {
        // Only scenes whose names start with "Map" get a map; HUD and title scenes pass through.
        if (!levelName.StartsWith("Map"))
        {
            return;
        }
        // The tutorial manager object exists only on the tutorial map and on Map1.
        if (levelName == GeneralConfig.TutorialMapName || levelName == GeneralConfig.Map1Name)
        {
            new GameObject("TUTORIAL_OBJECTS").AddComponent<IxveVel.Public.TutorialManager>();
        }
        MapLevels level = GeneralConfig.MapTextNameToLevelEnum(levelName);
        string[] named;
        // A level with no entry leaves named null, which the names list below treats as empty.
        OtherNamedSectors.TryGetValue(level, out named);
        // This map's built-in scene triggers come first, then the queued ones.
        var triggers = SceneTriggers.Where(t => t.Map == levelName).Select(t => (t.Sector, t.Trigger))
            .Concat(SectorTriggers.SelectMany(pair => pair.Value.Select(trigger => (Sector: pair.Key, Trigger: trigger)))).ToList();
        SectorTriggers.Clear();
        // The order is Sector01 to Sector03, the level's named sector (or Sector04), its other
        // named sectors, then trigger sectors. Duplicates are dropped by last path part, keeping
        // the first. For example, [Sector01, Sector02, Sector03, Sector 11, Sector01,
        // TavernSector] gives five sectors.
        List<string> names = new[] { "Sector01", "Sector02", "Sector03", NamedSectors.ContainsKey(levelName) ? NamedSectors[levelName] : "Sector04" }
            .Concat(named ?? new string[0]).Concat(triggers.Select(t => t.Sector)).GroupBy(name => name.Split('/').Last()).Select(group => group.First()).ToList();
        var sectors = new List<GameObject>();
        for (int i = 0; i < names.Count; i++)
        {
            // Only the last path part names the object. A prefix such as OLDMANINTHESKY must name
            // an object already in the scene, which becomes the parent.
            GameObject obj = new GameObject(names[i].Split('/').Last());
            if (names[i].Contains("/"))
            {
                obj.transform.parent = GameObject.Find(names[i].Split('/')[0]).transform;
            }
            // Sectors sit 50 units apart along x, in list order.
            obj.transform.position = new Vector3(i * 50f, 0f, 0f);
            obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(), new Rect(0f, 0f, 4000f, 4000f), new Vector2(0.5f, 0.5f));
            obj.AddComponent<BoxCollider2D>();
            Sector sector = obj.AddComponent<Sector>();
            sector.LinkedSectors = new List<GameObject>();
            sector.OriginalSpawn = new List<EnemySpawnInfo>();
            sector.SectorStatFood = 3;
            sector.SectorStatScraps = 3;
            sector.SectorStatLeadership = 1;
            sector.SectorMaxDefense = 10;
            sector.EnableRandomEvents = true;
            Hotspot hotspot = obj.AddComponent<Hotspot>();
            hotspot.LinkedObject = obj;
            // Only the first sector is the starting, secured one; every other sector starts as
            // Enemy.
            hotspot.StartingHotspot = i == 0;
            hotspot.InitialState = i == 0 ? HotspotState.Secured : HotspotState.Enemy;
            hotspot.TriggerNames = new List<string>();
            hotspot.SpawnerNames = new List<string>();
            if (i == 0)
            {
                // the init triggers are named Map0InitTrigger, Map01InitTrigger, Map2InitTrigger, Map03InitTrigger...
                string trigger = new[] { levelName, "Map" + (int)level, "Map" + ((int)level).ToString("00") }
                    .Select(n => n + "InitTrigger").FirstOrDefault(n => typeof(Init).Assembly.GetType(n) != null);
                if (trigger != null)
                {
                    hotspot.TriggerNames.Add(trigger);
                }
                // the first sector holds a tavern and a workshop, each a secondary hotspot linked to its building
                foreach (string building in new[] { "Tavern", "Workshop" })
                {
                    GameObject special = new GameObject(building);
                    special.transform.parent = obj.transform;
                    // The tavern sits up and to the left of the sector centre, the workshop up and
                    // to the right.
                    special.transform.localPosition = new Vector3(building == "Tavern" ? -12f : 12f, 12f, 0f);
                    special.AddComponent<SpriteRenderer>();
                    special.AddComponent<BoxCollider2D>().size = new Vector2(6f, 6f);
                    Hotspot secondary = special.AddComponent<Hotspot>();
                    secondary.SetupValuesForSecondaryHotspots(hotspot);
                    // These are written after the setup call, so the building's own values are the
                    // last set.
                    secondary.LinkedObject = special;
                    secondary.SpecialBuildingType = building;
                }
            }
            else
            {
                // Raider counts rise with position and stop at 3: sector 1 gets 1, sector 2 gets
                // 2, the rest get 3.
                sector.OriginalSpawn.Add(new EnemySpawnInfo { TypeName = "RaiderMonster", Amount = Math.Min(i, 3) });
                // Each sector is linked from the one before it only, which makes a one-way chain
                // from the start. sectors[i - 1] always exists because every earlier pass added to
                // the list.
                sectors[i - 1].GetComponent<Sector>().LinkedSectors.Add(obj);
            }
            // Triggers match the object's own name, without any path prefix.
            hotspot.TriggerNames.AddRange(triggers.Where(t => t.Sector == obj.name).Select(t => t.Trigger));
            sectors.Add(obj);
        }
    }

    // The HUD scenes are blank but for what the Inspector sets. The title scene that AnimManager loads over the game:
    // its menu objects, found by path, under a root named after it, the buttons wired as the Inspector wires them.
    static GameObject _savedGameRow, _resolutionButton, _lifeShield;

    static void PlaceHudScenes(string levelName)
    {
        if (levelName == "Dashboard" || levelName == "TransitionScreen")
        {
            // the NGUI buttons whose AutoButton type the Inspector sets
            bool dashboard = levelName == "Dashboard";
            GameObject button = GameObject.Find(dashboard ? "HUDDashboardRoot/EndOfTurnButton" : "TransitionScreenUIRoot/TransitionPanel/Next");
            button.AddComponent<UIButton>();
            button.AddComponent<AutoButton>().Type = dashboard ? AutoButtonType.EndOfTurnButton : AutoButtonType.TransitionScreenNextButton;
        }
        // After a reset the load returns a new prefab, which is wired afresh. The same prefab is
        // skipped, so it never gets its components twice.
        if (levelName == "Dashboard" && Resources.Load("Prefab/UI/LifeShield") != _lifeShield)
        {
            // the sectors' life shield prefab as the game loads it (afresh after a reset): the arrow that opens the
            // sector's overview, and the overview, hidden until then, with its close button
            _lifeShield = (GameObject)Resources.Load("Prefab/UI/LifeShield");
            Part(_lifeShield, "Panel/Arrow Up").AddComponent<SectorOverviewOpenButton>();
            GameObject overview = Part(_lifeShield, "Panel/SmallOverview");
            overview.AddComponent<SectorOverviewScript>();
            Part(overview, "CloseButton").AddComponent<SectorOverviewCloseButton>();
            overview.SetActive(false);
            // the task wheel's entries, NGUI buttons that the static HUD root holds on the UI layer (5), with their collider
            GameObject.Find("HUDUIRootStaticZoom").layer = 5;
            ((GameObject)Resources.Load("Prefab/UI/TaskAssignationToken")).AddComponent<BoxCollider>();
        }
        // Everything below builds the title scene only.
        if (levelName != HUDMainMenu.TitleScreenAnimName)
        {
            return;
        }
        // Patching the prefabs again would add a second Button and Text to them.
        if (_savedGameRow == null)
        {
            _savedGameRow = Resources.Load<GameObject>("Prefab/UI/SavedGameRow");
            _savedGameRow.transform.Find("SaveGameButton").gameObject.AddComponent<LoadButton>();
            AddButton(_savedGameRow, "SaveGameButton", "", null);
            AddButton(_savedGameRow, "DeleteButton", "Delete", null).gameObject.AddComponent<DeleteSaveGame>();
            _resolutionButton = Resources.Load<GameObject>("Prefab/UI/ResolutionButton");
            _resolutionButton.AddComponent<Button>();
            Part(_resolutionButton, "Text").AddComponent<Text>();
        }
        GameObject root = new GameObject(levelName);
        GameObject managerObject = Part(root, "Menu Manager");
        MenuManager manager = managerObject.AddComponent<MenuManager>();
        MainMenuUiFunctions menu = managerObject.AddComponent<MainMenuUiFunctions>();
        menu._savedGameButton = _savedGameRow;
        GameObject canvas = Part(root, "Canvas");
        canvas.AddComponent<Canvas>();
        GameObject main = Part(canvas, "Panel UI/Panel Main Menu");
        manager.CurrentMenu = main;
        GameObject load = Part(canvas, "Panel Load Game");
        GameObject options = Part(canvas, "Panel Options");
        AddButton(main, "Resume Game", null, menu.ClosePopUp);
        AddButton(main, "New Game", null, menu.OnNewGame);
        AddButton(main, "Load Game", null, () => { manager.ReplaceMenu(load); menu.ShowSavedGameList(false); });
        AddButton(main, "Save Game", null, () => { manager.ReplaceMenu(load); menu.OnSaveGame(); }).gameObject.AddComponent<SaveButtonEnabler>();
        AddButton(main, "Restart Map", null, () => manager.OpenModalPanel(manager.modalPanelRestart));
        AddButton(main, "Options", null, () => manager.ReplaceMenu(options));
        AddButton(main, "Credits", null, () => manager.ReplaceMenu(Part(canvas, "PanelCredits")));
        AddButton(main, "Quit", null, menu.OnQuit);
        foreach (string map in GeneralConfig.GameMaps)
        {
            // Each lambda captures its own map, because the foreach variable is new on each pass.
            AddButton(canvas, "Panel UI/Panel Map Picker/" + map, null, () => menu.OnMapPicked(map));
        }
        foreach (string level in Enum.GetNames(typeof(DifficultyLevels)))
        {
            AddButton(canvas, "Panel UI/Panel Difficulty Settings/" + level, null, () => menu.OnSelectDifficultyLevel(level));
        }
        Part(load, "Load Game Text").AddComponent<Text>();
        Part(load, "Scroll View/Panel").AddComponent<RectTransform>();
        AddButton(load, "Back", null, () => manager.ReplaceMenu(main));
        foreach (string modal in new[] { "Overwrite", "Delete", "RestartMap" })
        {
            GameObject panel = Part(canvas, "Modal Panel " + modal);
            Part(panel, "Dialogue Panel/Question Panel/Text").AddComponent<Text>().text = modal + "?";
            Button yes = AddButton(panel, "Dialogue Panel/Button Panel/ButtonYes", "Yes", null);
            AddButton(panel, "Dialogue Panel/Button Panel/ButtonNo", "No", () => manager.CloseModalPanel(panel));
            if (modal == "Overwrite")
            {
                yes.onClick.AddListener(yes.gameObject.AddComponent<OverwriteSaveGame>().Overwrite);
            }
            else if (modal == "Delete")
            {
                // Listeners run in the order they were added, so the save list refreshes after the
                // delete.
                yes.onClick.AddListener(yes.gameObject.AddComponent<DeleteSaveGame>().Delete);
                yes.onClick.AddListener(menu.RefreshSaveGamePanel);
            }
            else
            {
                yes.onClick.AddListener(menu.RestartMap);
            }
        }
        SoundManager sound = options.AddComponent<SoundManager>();
        var sliders = new[] { ("Master", new UnityAction(sound.ChangeMasterVolume)), ("Music", sound.ChangeMusicVolume), ("Sound", sound.ChangeSoundVolume) };
        foreach (var (group, change) in sliders)
        {
            Slider slider = Part(options, "Sound Sliders/" + group + "VolumeGroup/Slider").AddComponent<Slider>();
            slider.maxValue = 100f;
            // The slider's value is dropped; the volume methods take no argument.
            slider.onValueChanged.AddListener(value => change());
        }
        ResolutionSetter setter = managerObject.AddComponent<ResolutionSetter>();
        setter.buttonPrefab = _resolutionButton;
        setter.menuPanel = Part(options, "Panel Resolution/Resolution List").transform;
        // The resolution list stays hidden until the selector is clicked.
        setter.menuPanel.gameObject.SetActive(false);
        AddButton(options, "Panel Resolution/Resolution Selector", "", () => setter.menuPanel.gameObject.SetActive(true));
        AddButton(options, "Panel Resolution/FullScreenToggle", "Full Screen", setter.ToggleFullScreenMode);
        Part(options, "Panel Resolution/FullScreenToggle/Checkmark").AddComponent<Image>();
        // Player settings are saved before the options panel closes.
        AddButton(options, "Back", null, () => { manager.SavePlayerConfigData(); manager.ReplaceMenu(main); });
        // the Kickstarter group: the code field and the Unlock button beside it
        InputField code = Part(options, "Kickstarter/SecretCode").AddComponent<InputField>();
        code.textComponent = Part(code.gameObject, "Text").AddComponent<Text>();
        Button unlock = AddButton(options, "Kickstarter/UnlockButton", "Unlock", null);
        unlock.onClick.AddListener(unlock.gameObject.AddComponent<KickstarterSideQuestUnlock>().OnClickUnlockButton);
    }

    /// <summary>
    /// Transform.Find searches relative to the parent and also finds inactive children. A missing
    /// path gives null, and this then throws.
    /// </summary>
    static GameObject Part(GameObject parent, string path)
    {
        return parent.transform.Find(path).gameObject;
    }

    // A uGUI Button with a Text child showing its caption (its name unless given).
    static Button AddButton(GameObject parent, string path, string caption, UnityAction onClick)
    {
        GameObject obj = Part(parent, path);
        Button button = obj.AddComponent<Button>();
        // A null caption shows the object's name; an empty caption shows no text.
        Part(obj, "Text").AddComponent<Text>().text = caption ?? obj.name;
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each input line is echoed with "> " before it runs, so the output reads as a
            // transcript.
            Console.WriteLine("> " + line);
            // Reading stops at the end of input or once the game has quit.
            if (!Execute(line, Console.Out))
            {
                break;
            }
        }
    }
}
