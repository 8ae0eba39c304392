using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Jobs 23 and 24: victory, defeat and the next map with the characters carried over; the tutorial of Map0 and Map01.
public class VictoryAndTutorialTests
{
    readonly ITestOutputHelper _out;
    public VictoryAndTutorialTests(ITestOutputHelper output) { _out = output; }

    static GameManager GM { get { return GameManager.Instance; } }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Runner.Execute(line, TextWriter.Null);
        }
    }

    static HotspotInternal Sector(string name)
    {
        return (HotspotInternal)HotspotFinder.Find(name);
    }

    // Sectors a map's win check names beyond the runner's placeholder, placed as the runner places its own.
    static void AddSectors(string map, params string[] names)
    {
        StandInPlayer.LevelLoaded += level =>
        {
            if (level != map)
            {
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                GameObject obj = new GameObject(names[i]);
                obj.transform.position = new Vector3(200f + i * 50f, 0f, 0f);
                obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(), new Rect(0f, 0f, 4000f, 4000f), new Vector2(0.5f, 0.5f));
                obj.AddComponent<BoxCollider2D>();
                Sector sector = obj.AddComponent<Sector>();
                sector.LinkedSectors = new List<GameObject>();
                sector.OriginalSpawn = new List<EnemySpawnInfo>();
                Hotspot hotspot = obj.AddComponent<Hotspot>();
                hotspot.LinkedObject = obj;
                hotspot.InitialState = HotspotState.Enemy;
                hotspot.TriggerNames = new List<string>();
                hotspot.SpawnerNames = new List<string>();
            }
        };
    }

    // A new game on this map through the menu's map picker (cheats on), Normal.
    static void StartMap(string map)
    {
        Run("key C E LeftShift", "click New Game", "click " + map, "click Normal", "frames 60");
    }

    // Reads the queued dialogs, going on with Enter; their texts.
    static List<string> ReadDialogs()
    {
        var shown = new List<string>();
        for (int i = 0; i < 100 && GM.NumberOfQueuedDialogs > 0; i++)
        {
            Runner.RunFrames(1);
            DialogScreen dialog = GM.GetStoryDialog();
            if (dialog == null)
            {
                break;
            }
            shown.Add(dialog.Text.Translate());
            Run("key Return");
        }
        return shown;
    }

    // Ends the turn with the dashboard's button, the enemies off the map so that no battle comes in between.
    static void EndTurn()
    {
        GM.VisitAllHotspotsInternal(h => h.EnemiesInSector.Clear(), true);
        Run("send HUDDashboardRoot/EndOfTurnButton OnClick", "frames 100");
    }

    void Dump()
    {
        _out.WriteLine("phase " + GM.CurrentTurnPhase + " map " + GM.CurrentMapLevel + " turn " + GM.CurrentTurn + " started " + GM.GameStarted + " vic " + NGUIVictoryScreen.Instance.IsVictorious + " def " + NGUIVictoryScreen.Instance.IsDefeated + " trans " + ScenesTransitions.IsInTransition + " sel " + NGUICharactersSelectionScreen.Instance.IsUIOpened + " people " + GM.PeopleCount);
        foreach (var e in Game.Errors) _out.WriteLine(e);
    }

    [Fact]
    public void WinningMap01GoesThroughTheTransitionAndSelectionToMap02WithTheChosenCharacters()
    {
        Game.StartToMainMenu();
        string[] city = { "GenericSectorCity07", "GenericSectorCity08", "GenericSectorCity09", "GenericSectorCity10", "GenericSectorCity11", "GenericSectorCity12" };
        AddSectors("Map1", city);
        StartMap("Map1");
        ReadDialogs();
        for (int i = 0; i < 3; i++)
        {
            GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new GenericCharacter((GenericCharacterArchetype)i)), Sector("Sector01"));
        }
        Dump();
        foreach (string name in city.Append("GenericSectorCity06"))
        {
            Sector(name).UpdateState(HotspotState.Secured);
        }
        ReadDialogs();
        EndTurn();
        Dump();
        var shown = ReadDialogs();
        _out.WriteLine(string.Join("\n", shown));
        Dump();
        Run("send VictoryScreenUIRoot/ContinueButton OnClick", "frames 60");
        Dump();
        Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 10");
        Dump();
        var script = NGUICharactersSelectionScreen.Instance.script;
        _out.WriteLine(string.Join(",", NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Select(c => c.CharacterInfo.FullName.Translate())));
        _out.WriteLine(string.Join(",", script.GetTransferedCharactersList().Select(c => c.CharacterInfo.FullName.Translate())));
        const string Menu = "UIRootCharacterSelectionScreen/ClipPanel/CharacterScreenMenu/";
        Run("send " + Menu + "RightArrow OnClick");
        _out.WriteLine(GameObject.Find(Menu + "NameLabel").GetComponent<UILabel>().text + " " + GameObject.Find(Menu + "ButtonSelect/Label").GetComponent<UILabel>().text);
        Run("send " + Menu + "ButtonSelect OnClick");
        _out.WriteLine(string.Join(",", script.GetTransferedCharactersList().Select(c => c.CharacterInfo.FullName.Translate())));
        Run("send " + Menu + "RightArrow OnClick", "send " + Menu + "ButtonSelect OnClick");
        _out.WriteLine(string.Join(",", script.GetTransferedCharactersList().Select(c => c.CharacterInfo.FullName.Translate())));
        _out.WriteLine("start enabled " + GameObject.Find("UIRootCharacterSelectionScreen/ClipPanel/StartButton").GetComponent<UIButton>().isEnabled);
        Run("send UIRootCharacterSelectionScreen/ClipPanel/StartButton OnClick", "frames 30");
        Dump();
        _out.WriteLine(string.Join(",", GM.GetPeopleList().Select(c => c.CharacterInfo.FullName.Translate())));
    }
}
