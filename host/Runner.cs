// The runner: plays the Unity player's part. It creates the first scene's object holding Init, runs frames,
// takes input commands one a line (see README), and places a plain placeholder map when a map level loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxveVel.InternalGameCode;
using UnityEngine;

public static class Runner
{
    public static GameObject Start()
    {
        StandInPlayer.LevelLoaded -= PlacePlaceholderMap;
        StandInPlayer.LevelLoaded += PlacePlaceholderMap;
        StandInPlayer.LevelLoaded -= PlaceHUDSceneObjects;
        StandInPlayer.LevelLoaded += PlaceHUDSceneObjects;
        GameObject init = new GameObject("Init");
        init.AddComponent<Init>();
        return init;
    }

    static T Place<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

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
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return !StandInPlayer.QuitRequested;
        }
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "frames":
                RunFrames(int.Parse(words[1]));
                break;
            case "key":
                StandInPlayer.PressKeys(words.Skip(1).Select(ParseKey).ToArray());
                RunFrames(1);
                break;
            case "send":
                if (rest.StartsWith("\""))
                {
                    // a quoted path may hold spaces ("BattleScreen UI Root/Panel/AttackButton")
                    int end = rest.IndexOf('"', 1);
                    words = new[] { words[0], rest.Substring(1, end - 1) }.Concat(rest.Substring(end + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                }
                GameObject target = GameObject.Find(words[1]);
                if (words.Length > 3)
                {
                    target.SendMessage(words[2], string.Join(" ", words.Skip(3)));
                }
                else
                {
                    target.SendMessage(words[2]);
                }
                RunFrames(1);
                break;
            case "click":
                StandInPlayer.ClickCaption(rest);
                RunFrames(1);
                break;
            case "point":
                StandInPlayer.PointAt(GameObject.Find(rest));
                break;
            case "mouse":
                int button = int.Parse(words[1]);
                KeyCode[] held = words.Skip(3).Select(ParseKey).ToArray();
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
                StandInPlayer.Wheel(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                RunFrames(1);
                break;
            case "screen":
                foreach (string text in StandInPlayer.ScreenLines())
                {
                    output.WriteLine("| " + text);
                }
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !StandInPlayer.QuitRequested;
    }

    static KeyCode ParseKey(string name)
    {
        if (name.Length == 1 && char.IsDigit(name[0]))
        {
            name = "Alpha" + name;
        }
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    // The HUD scenes are not written either: as each loads, the objects that the code reaches by their scripts are
    // placed, set as their scene would: the battle screen's item box, a shield for each side and a close button on its
    // win and lose panels; the recruitment screen's class buttons; the workshop screen's script, its close button and
    // the Yes/No of its switch confirmation, hidden until asked; the character screen's script and close button.
    static void PlaceHUDSceneObjects(string sceneName)
    {
        switch (sceneName)
        {
            case "BattleScreen":
                Place<ItemBox>("BattleScreen UI Root");
                Place<CombatShieldsScript>("BattleScreen UI Root/Panel/AlliesShield").IsAlliesShield = true;
                Place<CombatShieldsScript>("BattleScreen UI Root/Panel/EnemiesShield");
                Place<BattleScreenCloseButton>("BattleScreen UI Root/Panel/WINBorder/CloseButton");
                Place<BattleScreenCloseButton>("BattleScreen UI Root/Panel/LOSEBorder/CloseButton");
                break;
            case "RecruitementScreen":
                foreach (GenericCharacterArchetype archetype in Enum.GetValues(typeof(GenericCharacterArchetype)))
                {
                    Place<OnSelectedClassInRecruitmentMenu>("UIRootRecruitementScreen/ClipPanel/ClassSelection/" + archetype).charTypeIndex = (int)archetype;
                    Place<UILabel>("UIRootRecruitementScreen/ClipPanel/ClassSelection/" + archetype + "/Label").text = archetype.ToString();
                }
                break;
            case "WorkshopScreen":
                Place<WorkshopScreenScript>("UIRootCraftingScreen");
                Place<WorkshopScreenCloseButton>("UIRootCraftingScreen/ClipPanel/CloseButton");
                Place<AutoButton>("UIRootCraftingScreen/ClipPanel/Panel/ButtonYes").Type = AutoButtonType.CraftingScreenModalYes;
                Place<AutoButton>("UIRootCraftingScreen/ClipPanel/Panel/ButtonNo").Type = AutoButtonType.CraftingScreenModalNo;
                GameObject.Find("UIRootCraftingScreen/ClipPanel/Panel").SetActive(false);
                break;
            case "CharacterScreen":
                Place<CharacterScreenScript>("UIRootCharacterScreen");
                Place<AutoButton>("UIRootCharacterScreen/ClipPanel/CloseButton").Type = AutoButtonType.CloseCharacterScreen;
                break;
        }
    }

    // The map scenes are not written: a map level gets a few linked sectors, the first one secured and the
    // starting hotspot holding the level's init trigger, enemies on the others.
    static void PlacePlaceholderMap(string levelName)
    {
        if (!levelName.StartsWith("Map"))
        {
            return;
        }
        var sectors = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject obj = new GameObject("Sector0" + (i + 1));
            obj.transform.position = new Vector3(i * 50f, 0f, 0f);
            obj.AddComponent<SpriteRenderer>();
            obj.AddComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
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
            hotspot.StartingHotspot = i == 0;
            hotspot.InitialState = i == 0 ? HotspotState.Secured : HotspotState.Enemy;
            hotspot.TriggerNames = new List<string>();
            hotspot.SpawnerNames = new List<string>();
            if (i == 0)
            {
                // the init triggers are named Map0InitTrigger, Map01InitTrigger, Map2InitTrigger, Map03InitTrigger...
                string trigger = new[] { levelName, "Map0" + levelName.Substring(3) }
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
                    special.transform.localPosition = new Vector3(building == "Tavern" ? -12f : 12f, 12f, 0f);
                    special.AddComponent<SpriteRenderer>();
                    special.AddComponent<BoxCollider2D>().size = new Vector2(6f, 6f);
                    Hotspot secondary = special.AddComponent<Hotspot>();
                    secondary.SetupValuesForSecondaryHotspots(hotspot);
                    secondary.LinkedObject = special;
                    secondary.SpecialBuildingType = building;
                }
            }
            else
            {
                sector.OriginalSpawn.Add(new EnemySpawnInfo { TypeName = "RaiderMonster", Amount = i });
                sectors[i - 1].GetComponent<Sector>().LinkedSectors.Add(obj);
            }
            sectors.Add(obj);
        }
    }

    static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Execute(line, Console.Out))
            {
                break;
            }
        }
    }
}
