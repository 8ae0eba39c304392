using System.Reflection;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh through the runner, as `dotnet run --project host` does, records what it logs, and plays it as
// a player does; the helpers the tests share.
public static class Game
{
    /// <summary>
    /// Errors, exceptions and failed asserts logged since the last start, each prefixed by its
    /// type.
    /// </summary>
    public static readonly List<string> Errors = new List<string>();
    // every line the game logged since the start
    public static readonly List<string> Logged = new List<string>();

    static GameManager GM => GameManager.Instance;

    // The persistent data folder that the last start made: the next fresh start, or the end of the run, deletes it.
    static string _fresh;

    /// <summary>
    /// The last fresh folder is removed as the process exits.
    /// </summary>
    static Game()
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteFresh();
    }

    static void DeleteFresh()
    {
        // Directory.Exists gives false for null, so the first start, with no folder yet, deletes
        // nothing.
        if (Directory.Exists(_fresh))
        {
            Directory.Delete(_fresh, true);
        }
    }

    // dataPath: the persistent data folder to start with (a fresh temp folder unless given).
    public static void StartToMainMenu(string dataPath = null)
    {
        // The game's singletons and statics live for the whole test process, so each is reset
        // before the runner starts again.
        StandInPlayer.Reset();
        if (GameManager.Instance != null)
        {
            GameManager.DestroyInstance();
        }
        if (TextManager.Instance != null)
        {
            TextManager.DestroyInstance();
        }
        Init.PrefabCache.Clear();
        Runner.SectorTriggers.Clear();
        DebugCommands.CheatInputsEnabled = false;
        Init.IsQuitting = false;
        // a new process starts with no modal window open
        typeof(HUDGeneral).GetField("_modalWindowsCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        // A folder passed in is used as it is and never deleted here.
        if (dataPath == null)
        {
            DeleteFresh();
            dataPath = _fresh = Directory.CreateTempSubdirectory("ixvevel").FullName;
        }
        Application.persistentDataPath = dataPath;
        Errors.Clear();
        Logged.Clear();
        // Removed first, so Record is added once however many starts run.
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
        Runner.Start();
        // Ten frames bring the main menu up.
        Runner.RunFrames(10);
    }

    // A new game on this map (the runner's placeholder layout: Sector01 secured, Sector02-04 enemy, in a chain) from a
    // fresh start, as the main menu starts one: cheat inputs on (C, Shift+E), New Game, the map picker's map, Normal.
    // setup runs at the main menu; the triggers go on named sectors of the map by the runner's command.
    public static void StartMap(string map = "Map6", Action setup = null, params (string Sector, string Trigger)[] triggers)
    {
        StartToMainMenu();
        setup?.Invoke();
        foreach (var (sector, trigger) in triggers)
        {
            // The sector name is quoted, as names may hold spaces ("Sector 11").
            Run("trigger \"" + sector + "\" " + trigger);
        }
        // Sixty frames for the map to load, then checked: the right level, and the player's phase.
        Run("key C E LeftShift", "click New Game", "click " + map, "click Normal", "frames 60");
        Assert.Equal(GeneralConfig.MapTextNameToLevelEnum(map), GM.CurrentMapLevel);
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
    }

    // New Game, Normal: the tutorial, as a player starts it. Its preamble read, its first step taken (Cecaelia chosen and
    // dragged onto the next sector), from which on the turn may end, and Cecaelia dragged back to guard the first sector.
    public static void StartTutorial()
    {
        StartToMainMenu();
        Run("click New Game", "click Normal", "frames 40");
        ReadDialogs();
        foreach (string sector in new[] { "Sector02", "Sector01" })
        {
            MoveTo(GM.FindCharacterByType(typeof(CecaeliaCharacter)), sector);
        }
    }

    // Runs these runner commands, as typed on its standard input, and returns what they print.
    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines)
        {
            // One writer serves every line, so the output of all of them comes back joined.
            Runner.Execute(line, output);
        }
        return output.ToString();
    }

    public static HotspotInternal Sector(string name) => (HotspotInternal)HotspotFinder.Find(name);
    public static List<CharacterStateInternal> People => GM.GetPeopleList().Cast<CharacterStateInternal>().ToList();
    /// <summary>
    /// Tokens already destroyed are skipped; First throws if the character has no live token.
    /// </summary>
    public static GameObject Token(ICharacterState c) => Object.FindObjectsOfType<CharacterToken>().First(t => t.Character == c && !t.HasBeenDestroyed).gameObject;
    public static HUDBattleScreen Battle => HUDGeneral.RootGameObject.GetComponent<HUDBattleScreen>();
    /// <summary>
    /// Stored as an int, and 0 before the tutorial stores one.
    /// </summary>
    public static TutorialSequence Step => (TutorialSequence)(int)GM.GetData("TUTORIAL_SEQUENCE", 0);
    public static string Shown(string textId, params object[] args) => Text.Get(textId, args).Translate();

    // Points at the object and clicks it, these keys held.
    public static void Click(GameObject target, string keys = "")
    {
        StandInPlayer.PointAt(target);
        Run("frames 10", "mouse 0 click " + keys);
    }

    // Drags the character's token onto the object at this path, as the player sends one.
    public static void Drag(ICharacterState c, string path)
    {
        StandInPlayer.PointAt(Token(c));
        Run("frames 10", "mouse 0 down", "point " + path, "frames 1", "mouse 0 up", "frames 2");
    }

    // Selects the character and drags it onto that sector.
    public static void MoveTo(ICharacterState character, string sector)
    {
        Click(Token(character));
        Drag(character, sector);
    }

    // Selects the characters (a click, then Shift-clicks), drags them back onto their sector, away from the tokens, and
    // clicks the task on the wheel that opens: its entries, clones of one prefab, in the order of the tasks of everyone
    // dragged (a tutorial step may keep an earlier one selected). A wheel stays open until a task is chosen from it: the
    // one just opened is the last.
    public static void ThroughTheWheel(Type task, params ICharacterState[] people)
    {
        Click(Token(people[0]));
        foreach (ICharacterState c in people.Skip(1))
        {
            Click(Token(c), "LeftShift");
        }
        var hotspot = (HotspotInternal)people[0].GetLocation();
        var spot = new GameObject("DropSpot");
        // 15 units above the sector's centre, clear of the tokens, so the drop lands on the sector
        // itself.
        spot.transform.position = hotspot.transform.position + new Vector3(0, 15);
        StandInPlayer.PointAt(Token(people[0]));
        Run("frames 10", "mouse 0 down", "point DropSpot", "frames 1");
        // Read while the tokens are still held, from GM.PeopleMoving, in the order the wheel lists
        // them.
        var tasks = hotspot.GetAvailableTasks(GM.PeopleMoving).ToList();
        Run("mouse 0 up", "frames 2");
        Object.Destroy(spot);
        // Last, as an earlier wheel may still be open.
        Transform wheel = HUDGeneral.HUDUIRootStaticZoom.transform.Cast<Transform>().Last(t => t.name == "AssignationBar(Clone)");
        Assert.Equal(tasks.Count, wheel.childCount);
        // FindIndex gives -1 when the task is not offered, and GetChild then throws.
        StandInPlayer.PointAt(wheel.GetChild(tasks.FindIndex(t => t.GetType() == task)).gameObject);
        Run("mouse 0 click", "frames 2");
    }

    // Ends the turn with the dashboard's button and runs frames until the next turn's actions. Enemies are taken off
    // the map first, so that no battle comes in between.
    public static void EndTurn()
    {
        int turn = GM.CurrentTurn;
        // With no enemies anywhere, no battle can start.
        GM.VisitAllHotspotsInternal(h => h.EnemiesInSector.Clear(), true);
        Run("send HUDDashboardRoot/EndOfTurnButton OnClick");
        // At most 300 frames, until the turn has moved on and the player acts again; the assert
        // then checks it is the next turn.
        for (int i = 0; i < 300 && (GM.CurrentTurn == turn || GM.CurrentTurnPhase != TurnPhase.PlayerActions); i++)
        {
            Runner.RunFrames(1);
        }
        Assert.Equal(turn + 1, GM.CurrentTurn);
    }

    // Ends the turn with Enter (or these commands) and runs frames until the battle screen opens or the next turn starts.
    public static void EndTurnToBattle(params string[] commands)
    {
        int turn = GM.CurrentTurn;
        Run(commands.Length > 0 ? commands : new[] { "key Return" });
        for (int i = 0; i < 300 && GM.CurrentTurn == turn && Battle == null; i++)
        {
            Runner.RunFrames(1);
        }
        Runner.RunFrames(2);
    }

    // The text of the story dialog on screen, or null.
    public static string Dialog()
    {
        // One frame first, so a dialog just queued is on screen.
        Runner.RunFrames(1);
        DialogScreen dialog = GM.GetStoryDialog();
        return dialog == null ? null : IxveVel.InternalGameCode.Utils.TextFormatter.Format(dialog.Text.Translate(), dialog.FormattingArguments);
    }

    // Reads each queued dialog as it shows and goes on with Enter, or its first option where it has several.
    public static List<string> ReadDialogs()
    {
        var shown = new List<string>();
        string text;
        // At most 100 dialogs; it stops once the queue is empty or nothing shows.
        for (int i = 0; i < 100 && GM.NumberOfQueuedDialogs > 0 && (text = Dialog()) != null; i++)
        {
            shown.Add(text);
            DialogOption[] options = GM.GetStoryDialog().Options;
            // With several options the first is clicked by its caption; with one or none, Enter.
            Run(options != null && options.Length > 1 ? "click " + options[0].Caption.Translate() : "key Return");
        }
        if (shown.Count > 0)
        {
            // the screen closes in the frame after the last dialog, and the dashboard shows in the next
            Runner.RunFrames(2);
        }
        return shown;
    }

    static void Record(string text, string stack, LogType type)
    {
        Logged.Add(text);
        // Warnings and plain logs go into Logged alone.
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            Errors.Add(type + ": " + text);
        }
    }
}
