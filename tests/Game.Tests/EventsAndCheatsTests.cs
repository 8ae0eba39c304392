using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;
using Text = IxveVel.Public.Text;

// Events at the end of the turn as RandomEventsManager chooses them (JOBS.md 21) and the debug and cheat keys (25).
public class EventsAndCheatsTests
{
    static GameManager GM => GameManager.Instance;
    static HotspotInternal Sector(string name) => (HotspotInternal)HotspotFinder.Find(name);
    static List<CharacterStateInternal> People => GM.GetPeopleList().Cast<CharacterStateInternal>().ToList();
    static string Shown(string textId, params object[] args) => Text.Get(textId, args).Translate();

    static void Run(params string[] lines)
    {
        foreach (var l in lines) Runner.Execute(l, TextWriter.Null);
    }

    // A new game on this map through the menu's map picker (cheat inputs on: C, Shift+E), Normal. With extraSectors,
    // the map scene holds that many more enemy sectors in a chain from the starting sector.
    static void StartMap(string map, int extraSectors = 0)
    {
        Game.StartToMainMenu();
        StandInPlayer.LevelLoaded += level => { if (level == map) AddSectors(extraSectors); };
        Run("key C E LeftShift", "click New Game", "click " + map, "click Normal", "frames 60");
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
    }

    // Enemy sectors linked in a chain to the starting one, below the runner's, placed as the runner places its sectors.
    static void AddSectors(int count)
    {
        GameObject last = UnityEngine.Object.FindObjectsOfType<Hotspot>().Single(h => h.StartingHotspot).gameObject;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject("ExtraSector" + i);
            obj.transform.position = new Vector3(i * 50f, -100f, 0f);
            obj.AddComponent<SpriteRenderer>();
            obj.AddComponent<BoxCollider2D>();
            Sector sector = obj.AddComponent<Sector>();
            sector.LinkedSectors = new List<GameObject> { last };
            sector.OriginalSpawn = new List<EnemySpawnInfo>();
            Hotspot hotspot = obj.AddComponent<Hotspot>();
            hotspot.LinkedObject = obj;
            hotspot.InitialState = HotspotState.Enemy;
            hotspot.TriggerNames = new List<string>();
            hotspot.SpawnerNames = new List<string>();
            last = obj;
        }
    }

    // Ends the turn with the dashboard's button and runs frames until the next turn's actions. Enemies are taken off
    // the map first, so that no battle comes in between.
    static void EndTurn()
    {
        int turn = GM.CurrentTurn;
        GM.VisitAllHotspotsInternal(h => h.EnemiesInSector.Clear(), true);
        Run("send HUDDashboardRoot/EndOfTurnButton OnClick");
        for (int i = 0; i < 300 && (GM.CurrentTurn == turn || GM.CurrentTurnPhase != TurnPhase.PlayerActions); i++)
        {
            Runner.RunFrames(1);
        }
        Assert.Equal(turn + 1, GM.CurrentTurn);
    }

    // The text of the story dialog on screen, or null.
    static string Dialog()
    {
        Runner.RunFrames(1);
        DialogScreen dialog = GM.GetStoryDialog();
        return dialog == null ? null : IxveVel.InternalGameCode.Utils.TextFormatter.Format(dialog.Text.Translate(), dialog.FormattingArguments);
    }

    // Reads each queued dialog as it shows and goes on with Enter, or its first option where it has several.
    static List<string> ReadDialogs()
    {
        var shown = new List<string>();
        for (int i = 0; i < 50 && GM.NumberOfQueuedDialogs > 0 && Dialog() != null; i++)
        {
            shown.Add(Dialog());
            DialogOption[] options = GM.GetStoryDialog().Options;
            Run(options != null && options.Length > 1 ? "click " + options[0].Caption.Translate() : "key Return");
        }
        // the screen closes in the frame after the last dialog, and the dashboard shows in the next
        Runner.RunFrames(2);
        return shown;
    }

    static GameObject Token(ICharacterState c) => UnityEngine.Object.FindObjectsOfType<CharacterToken>().First(t => t.Character == c && !t.HasBeenDestroyed).gameObject;

    // Drags a character's token onto a sector, as the player sends one.
    static void Drag(ICharacterState c, string sector)
    {
        StandInPlayer.PointAt(Token(c));
        Run("frames 10", "mouse 0 down", "point " + sector, "frames 1", "mouse 0 up", "frames 1");
    }

    // The exploration events of this map but one, stored as already played, as the game stores them.
    static void MarkPlayedAllBut(Type left)
    {
        GM.StoreData("PLAYED_EVENTS_TOKEN", GameConfig.GetExplorationEvents().Select(e => e.GetType()).Where(t => t != left).Select(t => t.FullName).ToList());
    }

    [Fact]
    public void ASectorSecuredAtTheEndOfTheTurnPlaysALootOrExplorationEventWhoseOptionRuns()
    {
        StartMap("Map6");
        MarkPlayedAllBut(typeof(ExplorationClassmate));
        CharacterStateInternal scout = People.First();
        Sector("Sector02").EnemiesInSector.Clear();
        Drag(scout, "Sector02");
        int items = GM.GetUnequippedItems().Count();
        int people = GM.PeopleCount;

        EndTurn();

        Assert.Equal(HotspotState.Secured, Sector("Sector02").State);
        string first = Dialog();
        if (first.StartsWith(Shown("ExplorationClassmate010", "").TrimEnd('.')))
        {
            Run("key Return");
            Assert.Equal(Shown("ExplorationClassmate015"), Dialog());
            int leadership = GM.CurrentLeadershipDisplay;
            Run("click " + Shown("ExplorationClassmate030"));
            Assert.Equal(Shown("ExplorationClassmate035"), Dialog());
            Assert.Equal(leadership + ExplorationClassmate.LeadershipGained, GM.CurrentLeadershipDisplay);
            Assert.Equal(people, GM.PeopleCount);
        }
        else
        {
            // a blueprint event (Map6 has blueprints): the item is looted or its blueprint found, or both
            IItemLogic item = GameConfig.GetAlreadyCraftableItemsForMapLevel(MapLevels.Level06).Concat(GM.GetUnequippedItems().Select(i => i.ItemLogic))
                .First(i => first.Contains(i.DisplayName.Translate()));
            Assert.True(GameConfig.HasFoundBlueprint(item) || GM.GetUnequippedItems().Count() == items + 1);
        }
        ReadDialogs();
        Assert.Equal(0, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OnAMapWithDeusExEventsASuperBreachSpawnsAtTheEndOfEveryFifthTurn()
    {
        StartMap("Map05", 4);
        for (int breaches = 1; breaches <= 2; breaches++)
        {
            for (int turn = 1; turn < 5; turn++)
            {
                EndTurn();
                Assert.Empty(ReadDialogs());
            }
            Assert.DoesNotContain(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);

            EndTurn();

            Assert.Equal(Shown("SuperBreachSpawnText"), Dialog());
            var breach = Assert.Single(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);
            Assert.Equal(30, breach.CurrentHP);
            Assert.Equal(breaches, (int)GameState.Instance.CurrentMapData.GetData("SB_TIMES_TRIGGERED", 0));
            ReadDialogs();
        }
        Assert.Equal(11, GM.CurrentTurn);
        Assert.Empty(Game.Errors);
    }

    // Sector after sector is explored until the loot roll comes up (a third of the time): on a map without blueprints
    // the loot event gives the item alone.
    [Fact]
    public void OnAMapWithoutBlueprintsALootEventGivesTheItemWithoutItsBlueprint()
    {
        StartMap("Map03", 30);
        var chain = Enumerable.Range(0, 30).Select(i => "ExtraSector" + i).ToList();
        string loot = null;
        for (int next = 0; next < chain.Count && loot == null; next++)
        {
            Sector(chain[next]).EnemiesInSector.Clear();
            Drag(People.OrderByDescending(c => c.CurrentHP).First(), chain[next]);
            var items = GM.GetUnequippedItems().ToList();
            EndTurn();
            Assert.Equal(HotspotState.Secured, Sector(chain[next]).State);
            if (Dialog() != null && GM.GetStoryDialog().Text.Ids.StartsWith("ItemEvent"))
            {
                loot = GM.GetStoryDialog().Text.Ids;
                IItemLogic item = Assert.Single(GM.GetUnequippedItems().Except(items)).ItemLogic;
                Assert.False(GameConfig.HasFoundBlueprint(item));
            }
            ReadDialogs();
        }
        Assert.Contains(loot, new[] { "ItemEvent010", "ItemEvent030" });
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ASectorSecuredWithNobodyInItPlaysNoEventAndAMapWithoutDeusExHasNoSuperBreach()
    {
        StartMap("Map6", 4);
        Sector("Sector02").UpdateState(HotspotState.Secured);
        for (int turn = 1; turn <= 5; turn++)
        {
            EndTurn();
            Assert.Equal(0, GM.NumberOfQueuedDialogs);
        }
        Assert.DoesNotContain(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WhenEveryExplorationEventHasBeenPlayedTheyArePlayedAgain()
    {
        StartMap("Map6");
        MarkPlayedAllBut(null);
        Sector("Sector02").EnemiesInSector.Clear();
        Drag(People.First(), "Sector02");

        EndTurn();

        var played = (List<string>)GM.GetData("PLAYED_EVENTS_TOKEN", new List<string>());
        Assert.NotNull(Dialog());
        string shown = GM.GetStoryDialog().Text.Ids;
        if (played.Count == 1)
        {
            Assert.StartsWith(played[0].Replace("Event", ""), shown);
        }
        else
        {
            // a loot roll came first (the played list untouched) or after the list was cleared: a blueprint event
            Assert.Contains(played.Count, new[] { 0, 10 });
            Assert.StartsWith("ItemEvent", shown);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheTutorialMapPlaysNoEvents()
    {
        Game.StartTutorial();
        // a sector that holds no story trigger of the tutorial
        Sector("Sector 11").UpdateState(HotspotState.Secured);
        GM.TeleportPerson(People.First(), Sector("Sector 11"));

        EndTurn();

        Assert.Equal(0, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void CheatKeysDoNothingWithoutCheatsOrWithTheirInputsOff()
    {
        Game.StartTutorial();
        int food = GM.CurrentFoodDisplay;
        Run("key L", "key V");
        Assert.Equal(food, GM.CurrentFoodDisplay);
        GeneralConfig.EnableCheats = false;
        try
        {
            Run("key C E LeftShift", "key L", "key V");
            Assert.False(DebugCommands.CheatInputsEnabled);
        }
        finally
        {
            GeneralConfig.EnableCheats = true;
        }
        Assert.Equal(food, GM.CurrentFoodDisplay);
        Assert.False(GM.IsVictorious);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithCheatInputsOnTheKeysGiveResourcesItemsXPAndTheDebugViewsThenWinOrLose()
    {
        StartMap("Map6");
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        try
        {
            Assert.True(DebugCommands.CheatInputsEnabled);
            int food = GM.CurrentFoodDisplay, scraps = GM.CurrentScrapsDisplay, leadership = GM.CurrentLeadershipDisplay;
            int items = GM.GetUnequippedItems().Count();
            Run("key L", "key I");
            Assert.Equal((food + 500, scraps + 500, leadership + 500), (GM.CurrentFoodDisplay, GM.CurrentScrapsDisplay, GM.CurrentLeadershipDisplay));
            Assert.Equal(items + 22, GM.GetUnequippedItems().Count());
            var xp = People.Select(c => c.XP).ToList();
            Run("key 2", "key 3");
            Assert.Equal(xp.Select(x => x + 10), People.Select(c => c.XP));
            Assert.True(DebugCommands.ThreeTavernsHack);

            Assert.True(Sector("Sector03").IsFoggy);
            Run("key F");
            Assert.False(Sector("Sector03").IsFoggy);
            Run("key T");
            Assert.Equal("::LabelYes::", Shown("LabelYes"));
            Run("frames 1", "key T");
            Assert.Equal("***", Shown("LabelYes"));
            Run("frames 1", "key T", "key Y");
            Assert.Equal("Yes", Shown("LabelYes"));
            Assert.Contains(logs, l => l.Contains("Loading 'English' language"));
            Run("key B");
            Assert.True(NGUIBattleScreen.Instance.IsUIOpened);
            Run("frames 1", "key B", "key H");
            Assert.False(NGUIBattleScreen.Instance.IsUIOpened);
            Assert.True(DebugCommands.HideHUD);
            Assert.False(CameraControls.UIStaticZoomCamera.enabled);
            Run("frames 1", "key H", "key V");
            Assert.False(DebugCommands.HideHUD);
            Assert.Equal(Shown("Map06StoryEnding010"), Dialog());

            Game.StartTutorial();
            Run("key C E LeftShift", "key K", "frames 5");
            Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
            Assert.Empty(Game.Errors);
        }
        finally
        {
            DebugCommands.ShowFloorLevel = DebugCommands.ShowFloorState.Normal;
            DebugCommands.ThreeTavernsHack = false;
            DebugCommands.HideHUD = false;
        }
    }

    static List<IMonsterState> AllMonsters()
    {
        var all = new List<IMonsterState>();
        GM.VisitAllHotspotsInternal(h => all.AddRange(h.EnemiesInSector.GetAllMonsters()), true);
        return all;
    }
}
