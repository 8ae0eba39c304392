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
        GameObject init = new GameObject("Init");
        init.AddComponent<Init>();
        return init;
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
                if (words[2] != "up")
                {
                    StandInPlayer.SetMouseButton(button, true);
                    RunFrames(1);
                }
                if (words[2] != "down")
                {
                    StandInPlayer.SetMouseButton(button, false);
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

    // Sectors the levels' win checks and story triggers look up by name.
    static readonly Dictionary<MapLevels, string[]> NamedSectors = new Dictionary<MapLevels, string[]>
    {
        { MapLevels.Level00_Tutorial, new[] { "Sector 11" } },
        { MapLevels.Level01, new[] { "GenericSectorCity06", "GenericSectorCity07", "GenericSectorCity08", "GenericSectorCity09",
            "GenericSectorCity10", "GenericSectorCity11", "GenericSectorCity12" } },
        { MapLevels.Level02, new[] { "DockSector017", "GenericSectorCity15", "Elevator_Sector12", "Elevator_Sector02" } },
        { MapLevels.Level03, new[] { "Sector 37", "Sector 01" } },
        { MapLevels.Level04, new[] { "sector19", "sector42", "sector43", "sector44", "sector45", "sector46", "sector47", "sector48", "sector53",
            "OLDMANINTHESKY/SkySector01" } },
        { MapLevels.Level05, new[] { "Sector37", "Sector12" } },
        { MapLevels.Level06, new[] { "Sector02", "Sector03", "Sector07", "Sector43", "Sector47", "Sector52" } },
        { MapLevels.Level07, new[] { "Sector02", "Sector15", "Sector21", "Sector47", "Sector61" } },
    };

    // Trigger names a run or test puts on sectors of the next map level (by sector name), as a scene's hotspots hold them.
    public static readonly Dictionary<string, List<string>> SectorTriggers = new Dictionary<string, List<string>>();

    // The map scenes are not written: a map level gets a few linked sectors and the sectors its code names, the first
    // one secured and the starting hotspot holding the level's init trigger, enemies on the others.
    static void PlacePlaceholderMap(string levelName)
    {
        if (!levelName.StartsWith("Map"))
        {
            return;
        }
        MapLevels level = GeneralConfig.MapTextNameToLevelEnum(levelName);
        string[] named;
        NamedSectors.TryGetValue(level, out named);
        List<string> names = new[] { "Sector01", "Sector02", "Sector03", "Sector04" }.Concat(named ?? new string[0])
            .Concat(SectorTriggers.Keys).GroupBy(name => name.Split('/').Last()).Select(group => group.First()).ToList();
        var sectors = new List<GameObject>();
        for (int i = 0; i < names.Count; i++)
        {
            GameObject obj = new GameObject(names[i].Split('/').Last());
            if (names[i].Contains("/"))
            {
                obj.transform.parent = GameObject.Find(names[i].Split('/')[0]).transform;
            }
            obj.transform.position = new Vector3(i * 20f, 0f, 0f);
            obj.AddComponent<BoxCollider2D>();
            obj.AddComponent<SpriteRenderer>();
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
                int number = (int)level;
                string trigger = new[] { levelName, "Map" + number, "Map" + number.ToString("00") }
                    .Select(map => map + "InitTrigger").FirstOrDefault(name => typeof(Init).Assembly.GetType(name) != null);
                if (trigger != null)
                {
                    hotspot.TriggerNames.Add(trigger);
                }
            }
            else
            {
                sector.OriginalSpawn.Add(new EnemySpawnInfo { TypeName = "RaiderMonster", Amount = Math.Min(i, 3) });
                sectors[i - 1].GetComponent<Sector>().LinkedSectors.Add(obj);
                sector.LinkedSectors.Add(sectors[i - 1]);
            }
            List<string> triggers;
            if (SectorTriggers.TryGetValue(obj.name, out triggers))
            {
                hotspot.TriggerNames.AddRange(triggers);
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
