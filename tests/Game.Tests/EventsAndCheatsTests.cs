/*
 * Tests of the events that follow an end of turn and of the debug and cheat keys, each driven
 * through the Game helpers as a player would drive them. A typical test starts a map, clears a
 * sector's enemies, drags a character onto it, ends the turn and reads the dialogs that queue up.
 * AddSectors has to be passed as StartMap's setup, because StartToMainMenu runs
 * StandInPlayer.Reset first, and that clears LevelLoaded. MarkPlayedAllBut only works after the
 * map has started, since it writes into the live GameManager's data. Every test ends by checking
 * that Game.Errors is still empty.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Events at the end of the turn as RandomEventsManager chooses them (JOBS.md 21) and the debug and cheat keys (25).
public class EventsAndCheatsTests
{
    /// <summary>
    /// Read through this property each time, because every fresh start destroys the GameManager and
    /// makes a new instance.
    /// </summary>
    static GameManager GM => GameManager.Instance;

    // Puts this many more enemy sectors on the map's scene as it loads, linked in a chain to the starting one, below the
    // runner's, placed as the runner places its sectors.
    static void AddSectors(int count)
    {
        // The handler stays subscribed until the next start's Reset and runs for every level
        // loaded, so the name filter keeps menus and other scenes out.
        StandInPlayer.LevelLoaded += level =>
        {
            if (!level.StartsWith("Map"))
            {
                return;
            }
            // Single throws unless exactly one starting hotspot exists; the chain grows from it,
            // so ExtraSector0 links to it, ExtraSector1 to ExtraSector0, and so on.
            GameObject last = UnityEngine.Object.FindObjectsOfType<Hotspot>().Single(h => h.StartingHotspot).gameObject;
            for (int i = 0; i < count; i++)
            {
                GameObject obj = new GameObject("ExtraSector" + i);
                // The sectors sit in a row at y -100; for example, AddSectors(4) places them at x
                // 0, 50, 100 and 150.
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
        };
    }

    // The exploration events of this map but one, stored as already played, as the game stores them.
    static void MarkPlayedAllBut(Type left)
    {
        // This stores the full names of every exploration event type except left; passing null
        // stores all of them, since no type equals null.
        GM.StoreData("PLAYED_EVENTS_TOKEN", GameConfig.GetExplorationEvents().Select(e => e.GetType()).Where(t => t != left).Select(t => t.FullName).ToList());
    }

    [Fact]
    public void ASectorSecuredAtTheEndOfTheTurnPlaysALootOrExplorationEventWhoseOptionRuns()
    {
        Game.StartMap();
        // With only ExplorationClassmate unplayed, an exploration event here can only be that one;
        // a loot roll gives a blueprint event instead.
        MarkPlayedAllBut(typeof(ExplorationClassmate));
        CharacterStateInternal scout = Game.People.First();
        Game.Sector("Sector02").EnemiesInSector.Clear();
        Game.Drag(scout, "Sector02");
        // Items and people are counted before the turn so that the event's effect can be measured
        // against them afterwards.
        int items = GM.GetUnequippedItems().Count();
        int people = GM.PeopleCount;

        Game.EndTurn();

        Assert.Equal(HotspotState.Secured, Game.Sector("Sector02").State);
        // the attack over, the scout guards the sector taken, and the next one shows from under the fog
        Assert.IsType<GarrisonMapTask>(Game.Sector("Sector02").GetTaskForCharacter(scout));
        Assert.False(Game.Sector("Sector03").IsFoggy);
        string first = Game.Dialog();
        // The id's text is filled with an empty argument and its trailing periods trimmed, then
        // compared as a prefix, so whatever the dialog fills in after that point does not matter.
        if (first.StartsWith(Game.Shown("ExplorationClassmate010", "").TrimEnd('.')))
        {
            Game.Run("key Return");
            Assert.Equal(Game.Shown("ExplorationClassmate015"), Game.Dialog());
            int leadership = GM.CurrentLeadershipDisplay;
            // The option chosen from the classmate must add exactly LeadershipGained and must not
            // change the head count.
            Game.Run("click " + Game.Shown("ExplorationClassmate030"));
            Assert.Equal(Game.Shown("ExplorationClassmate035"), Game.Dialog());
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
        Game.ReadDialogs();
        Assert.Equal(0, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OnAMapWithDeusExEventsASuperBreachSpawnsAtTheEndOfEveryFifthTurn()
    {
        // Map05 has the Deus Ex events, so two cycles of five turns each should spawn one super
        // breach per cycle.
        Game.StartMap("Map05", () => AddSectors(4));
        for (int breaches = 1; breaches <= 2; breaches++)
        {
            for (int turn = 1; turn < 5; turn++)
            {
                Game.EndTurn();
                Assert.Empty(Game.ReadDialogs());
            }
            // EndTurn clears every sector's enemies before it ends the turn, so the first cycle's
            // breach is gone by now and the second Single sees only the new one.
            Assert.DoesNotContain(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);

            Game.EndTurn();

            Assert.Equal(Game.Shown("SuperBreachSpawnText"), Game.Dialog());
            var breach = Assert.Single(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);
            Assert.Equal(30, breach.CurrentHP);
            // SB_TIMES_TRIGGERED counts the spawns on this map: 1 after the first cycle, 2 after
            // the second.
            Assert.Equal(breaches, (int)GameState.Instance.CurrentMapData.GetData("SB_TIMES_TRIGGERED", 0));
            Game.ReadDialogs();
        }
        // Ten EndTurn calls starting from turn 1 leave the game on turn 11.
        Assert.Equal(11, GM.CurrentTurn);
        Assert.Empty(Game.Errors);
    }

    // Sector after sector is explored until the loot roll comes up (a third of the time): on a map without blueprints
    // the loot event gives the item alone.
    [Fact]
    public void OnAMapWithoutBlueprintsALootEventGivesTheItemWithoutItsBlueprint()
    {
        // Thirty extra sectors give the loot roll thirty chances; the loop stops at the first loot
        // event.
        Game.StartMap("Map03", () => AddSectors(30));
        var chain = Enumerable.Range(0, 30).Select(i => "ExtraSector" + i).ToList();
        string loot = null;
        for (int next = 0; next < chain.Count && loot == null; next++)
        {
            Game.Sector(chain[next]).EnemiesInSector.Clear();
            // The character with the most HP is sent each time; the chain makes each next sector
            // adjacent to the one just secured.
            Game.Drag(Game.People.OrderByDescending(c => c.CurrentHP).First(), chain[next]);
            // This snapshot lets Except single out the one item the loot event adds.
            var items = GM.GetUnequippedItems().ToList();
            Game.EndTurn();
            Assert.Equal(HotspotState.Secured, Game.Sector(chain[next]).State);
            if (Game.Dialog() != null && GM.GetStoryDialog().Text.Ids.StartsWith("ItemEvent"))
            {
                loot = GM.GetStoryDialog().Text.Ids;
                IItemLogic item = Assert.Single(GM.GetUnequippedItems().Except(items)).ItemLogic;
                Assert.False(GameConfig.HasFoundBlueprint(item));
            }
            Game.ReadDialogs();
        }
        // If no loot event came in thirty turns, loot is still null and this fails;
        // StandInPlayer.Reset seeds UnityEngine.Random with 0, so the rolls repeat from run to
        // run.
        Assert.Contains(loot, new[] { "ItemEvent010", "ItemEvent030" });
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ASectorSecuredWithNobodyInItPlaysNoEventAndAMapWithoutDeusExHasNoSuperBreach()
    {
        // Map6 has no Deus Ex events, and five turns reach the point where Map05 would spawn a
        // breach.
        Game.StartMap("Map6", () => AddSectors(4));
        // The sector is secured directly with nobody dragged onto it, so securing it sets off no
        // event.
        Game.Sector("Sector02").UpdateState(HotspotState.Secured);
        for (int turn = 1; turn <= 5; turn++)
        {
            Game.EndTurn();
            Assert.Equal(0, GM.NumberOfQueuedDialogs);
        }
        Assert.DoesNotContain(AllMonsters(), m => m.MonsterLogic is SuperBreachMonster);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WhenEveryExplorationEventHasBeenPlayedTheyArePlayedAgain()
    {
        Game.StartMap();
        // Passing null marks every exploration event as played, which forces the list to be
        // emptied before one can play.
        MarkPlayedAllBut(null);
        Game.Sector("Sector02").EnemiesInSector.Clear();
        Game.Drag(Game.People.First(), "Sector02");

        Game.EndTurn();

        var played = (List<string>)GM.GetData("PLAYED_EVENTS_TOKEN", new List<string>());
        Assert.NotNull(Game.Dialog());
        string shown = GM.GetStoryDialog().Text.Ids;
        // A single entry means the list was emptied and then the event just shown was added to it.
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
        Game.Sector("Sector 11").UpdateState(HotspotState.Secured);
        GM.TeleportPerson(Game.People.First(), Game.Sector("Sector 11"));

        Game.EndTurn();

        Assert.Equal(0, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void CheatKeysDoNothingWithoutCheatsOrWithTheirInputsOff()
    {
        // StartToMainMenu turns cheat inputs off, and StartTutorial never presses C E LeftShift,
        // so L and V must do nothing here.
        Game.StartTutorial();
        int food = GM.CurrentFoodDisplay;
        Game.Run("key L", "key V");
        Assert.Equal(food, GM.CurrentFoodDisplay);
        // With cheats disabled, even the C E LeftShift combination must not turn cheat inputs on;
        // the finally restores the static flag for the tests that follow.
        GeneralConfig.EnableCheats = false;
        try
        {
            Game.Run("key C E LeftShift", "key L", "key V");
            Assert.False(DebugCommands.CheatInputsEnabled);
        }
        finally
        {
            GeneralConfig.EnableCheats = true;
        }
        Assert.Equal(food, GM.CurrentFoodDisplay);
        // V must not have won the game either.
        Assert.False(GM.IsVictorious);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithCheatInputsOnTheKeysGiveResourcesItemsXPAndTheDebugViewsThenWinOrLose()
    {
        Game.StartMap();
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        try
        {
            // StartMap has already pressed C E LeftShift, so the cheat keys are live from here on.
            Assert.True(DebugCommands.CheatInputsEnabled);
            int food = GM.CurrentFoodDisplay, scraps = GM.CurrentScrapsDisplay, leadership = GM.CurrentLeadershipDisplay;
            int items = GM.GetUnequippedItems().Count();
            Game.Run("key L", "key I");
            // L adds 500 food, 500 scraps and 500 leadership.
            Assert.Equal((food + 500, scraps + 500, leadership + 500), (GM.CurrentFoodDisplay, GM.CurrentScrapsDisplay, GM.CurrentLeadershipDisplay));
            Assert.Equal(items + 22, GM.GetUnequippedItems().Count());
            var xp = Game.People.Select(c => c.XP).ToList();
            // Between them, keys 2 and 3 add 10 XP to each person and switch ThreeTavernsHack on.
            Game.Run("key 2", "key 3");
            Assert.Equal(xp.Select(x => x + 10), Game.People.Select(c => c.XP));
            Assert.True(DebugCommands.ThreeTavernsHack);

            Assert.True(Game.Sector("Sector03").IsFoggy);
            Game.Run("key F");
            Assert.False(Game.Sector("Sector03").IsFoggy);
            Game.Run("key T");
            // Successive presses of T change how texts show: first as their ids between colons,
            // then masked as stars, and after the third press and Y as the English text again,
            // with the language reload logged.
            Assert.Equal("::LabelYes::", Game.Shown("LabelYes"));
            Game.Run("frames 1", "key T");
            Assert.Equal("***", Game.Shown("LabelYes"));
            Game.Run("frames 1", "key T", "key Y");
            Assert.Equal("Yes", Game.Shown("LabelYes"));
            Assert.Contains(logs, l => l.Contains("Loading 'English' language"));
            Game.Run("key B");
            // B opens the battle UI and a second B closes it; H hides the HUD, which also disables
            // the static zoom camera.
            Assert.True(NGUIBattleScreen.Instance.IsUIOpened);
            Game.Run("frames 1", "key B", "key H");
            Assert.False(NGUIBattleScreen.Instance.IsUIOpened);
            Assert.True(DebugCommands.HideHUD);
            Assert.False(CameraControls.UIStaticZoomCamera.enabled);
            // H brings the HUD back, and V wins the map, which shows Map06's story ending.
            Game.Run("frames 1", "key H", "key V");
            Assert.False(DebugCommands.HideHUD);
            Assert.Equal(Game.Shown("Map06StoryEnding010"), Game.Dialog());

            // A second start within the same test, on the tutorial: with cheat inputs on, K loses,
            // and the five frames let the defeat screen come up.
            Game.StartTutorial();
            Game.Run("key C E LeftShift", "key K", "frames 5");
            Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
            Assert.Empty(Game.Errors);
        }
        finally
        {
            // These static debug flags survive StartToMainMenu, which resets only
            // CheatInputsEnabled, so they are restored here for the tests that follow.
            DebugCommands.ShowFloorLevel = DebugCommands.ShowFloorState.Normal;
            DebugCommands.ThreeTavernsHack = false;
            DebugCommands.HideHUD = false;
        }
    }

    static List<IMonsterState> AllMonsters()
    {
        var all = new List<IMonsterState>();
        // This collects the monsters of every hotspot into one list, through the same visitor that
        // EndTurn uses to clear them.
        GM.VisitAllHotspotsInternal(h => all.AddRange(h.EnemiesInSector.GetAllMonsters()), true);
        return all;
    }
}
