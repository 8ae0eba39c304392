using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A map turn through the hotspots as GameManager joins them: tasks chosen on the task wheel, performed at the upkeep,
// and a sector taken. Map1's own layout: its victory check reads GenericSectorCity06, 07, 08 in turn.
public class HotspotTests
{
    static void PlaceMap1Sectors(string levelName)
    {
        foreach (Sector placed in Object.FindObjectsOfType<Sector>())
        {
            Object.DestroyImmediate(placed.gameObject);
        }
        GameObject previous = null;
        for (int i = 6; i <= 8; i++)
        {
            GameObject obj = new GameObject("GenericSectorCity0" + i);
            obj.transform.position = new Vector3(i * 20f, 0f, 0f);
            obj.AddComponent<SpriteRenderer>();
            Sector sector = obj.AddComponent<Sector>();
            sector.LinkedSectors = new List<GameObject>();
            sector.OriginalSpawn = new List<EnemySpawnInfo>();
            sector.OriginalSpawnNumberOfSwarms = i == 8 ? 2 : 0;
            sector.SectorStatFood = 3;
            sector.SectorMaxDefense = 30;
            Hotspot hotspot = obj.AddComponent<Hotspot>();
            hotspot.LinkedObject = obj;
            hotspot.StartingHotspot = i == 6;
            hotspot.InitialState = i == 6 ? HotspotState.Secured : HotspotState.Enemy;
            hotspot.TriggerNames = new List<string>();
            hotspot.SpawnerNames = new List<string>();
            if (i == 6)
            {
                hotspot.TriggerNames.Add("Map01InitTrigger");
            }
            if (previous != null)
            {
                previous.GetComponent<Sector>().LinkedSectors.Add(obj);
            }
            previous = obj;
        }
    }

    static HotspotInternal Find(string name)
    {
        return (HotspotInternal)HotspotFinder.Find(name);
    }

    static void RunUntilPlayerActionsOfTurn(int turn)
    {
        for (int i = 0; i < 300 && !(GameManager.Instance.GameStarted && GameManager.Instance.CurrentTurn == turn
            && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions); i++)
        {
            Runner.RunFrames(1);
        }
        Assert.Equal(turn, GameManager.Instance.CurrentTurn);
        Assert.Equal(TurnPhase.PlayerActions, GameManager.Instance.CurrentTurnPhase);
    }

    // A new Map1 game on the layout above (StandInPlayer.Reset at the next start drops the handler).
    static void StartMap1()
    {
        Game.StartToMainMenu();
        StandInPlayer.LevelLoaded += PlaceMap1Sectors;
        ScenesTransitions.LoadAndStartMap("Map1", DifficultyLevels.Normal, null, true);
        RunUntilPlayerActionsOfTurn(1);
    }

    [Fact]
    public void AHotspotsStateTasksAndCharactersComeBackWithTheQuickSave()
    {
        StartMap1();

        HotspotInternal home = Find("GenericSectorCity06");
        HotspotInternal next = Find("GenericSectorCity07");
        ICharacterState mover = new List<ICharacterState>(GameManager.Instance.GetPeopleList())[0];
        System.Type moverType = mover.CharacterLogic.GetType();
        ((CharacterStateInternal)mover).SetLocation(next);
        next.AddCharacterToTask(typeof(AttackMapTask), mover, false);
        home.CurrentSectorHP = 7;
        home.ResourcesGenerationCurrentValue = 4;
        home.StoreData("HOTSPOT_TEST_TOKEN", 12);
        Find("GenericSectorCity08").RemoveFogOfWar();
        GameManager.Instance.Serializer.QuickSaveGame();

        ScenesTransitions.LoadQuickSave();
        HotspotInternal saved = home;
        for (int i = 0; i < 100 && !Object.FindObjectsOfType<HotspotInternal>().Any(h => h.name == saved.name && h != saved); i++)
        {
            Runner.RunFrames(1);
        }

        home = Find("GenericSectorCity06");
        next = Find("GenericSectorCity07");
        Assert.Equal(7, home.CurrentSectorHP);
        Assert.Equal(4, home.ResourcesGenerationCurrentValue);
        Assert.Equal(12, home.GetData("HOTSPOT_TEST_TOKEN", 0));
        Assert.Equal(HotspotState.Enemy, next.State);
        Assert.False(Find("GenericSectorCity08").IsFoggy);
        Assert.Equal(2, Find("GenericSectorCity08").EnemiesInSector.Count());
        ICharacterState attacker = Assert.Single(next.GetAllCharacters());
        Assert.Equal(moverType, attacker.CharacterLogic.GetType());
        Assert.IsType<AttackMapTask>(next.GetTaskForCharacter(attacker));
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    [Fact]
    public void TasksArePerformedAtTheUpkeepAndAnAttackedSectorIsSecured()
    {
        StartMap1();

        HotspotInternal home = Find("GenericSectorCity06");
        HotspotInternal next = Find("GenericSectorCity07");
        HotspotInternal far = Find("GenericSectorCity08");
        List<ICharacterState> people = new List<ICharacterState>(GameManager.Instance.GetPeopleList());
        Assert.NotEmpty(people);
        Assert.Equal(people.Count, home.GetTaskBeingPerformed<GarrisonMapTask>().GetInvolvedCharacters().Count);
        Assert.Equal(HotspotState.Enemy, next.State);
        Assert.False(next.IsFoggy);
        Assert.True(far.IsFoggy);
        Assert.Equal(2, far.EnemiesInSector.Count());

        // the task wheel of the home sector: a mechanic fortifies
        ICharacterState mechanic = people.Find(c => c.Stats.Mechanics > 0);
        List<ICharacterState> wheelPeople = new List<ICharacterState> { mechanic };
        List<BaseMapTask> offered = new List<BaseMapTask>(home.GetAvailableTasks(wheelPeople));
        int fortify = offered.FindIndex(t => t is FortifyMapTask);
        Assert.True(fortify >= 0);
        GameManager.GetAvailableActionsPopupOptions(wheelPeople, home)[fortify].Action();
        Assert.Same(offered[fortify], home.GetTaskForCharacter(mechanic));

        // another one attacks the empty enemy sector next door
        ICharacterState attacker = people.Find(c => c != mechanic);
        ((CharacterStateInternal)attacker).SetLocation(next);
        List<ICharacterState> attackers = new List<ICharacterState> { attacker };
        int attack = new List<BaseMapTask>(next.GetAvailableTasks(attackers)).FindIndex(t => t is AttackMapTask);
        Assert.True(attack >= 0);
        GameManager.GetAvailableActionsPopupOptions(attackers, next)[attack].Action();
        Assert.IsType<AttackMapTask>(next.GetTaskForCharacter(attacker));

        int walls = home.CurrentSectorHP;
        GameManager.Instance.OnPlayerEndActionPhase();
        RunUntilPlayerActionsOfTurn(2);

        Assert.Equal(System.Math.Min(home.MaxSectorHP, walls + mechanic.Stats.Mechanics * GameConfig.NumberOfWallHPPerMechanicPoint), home.CurrentSectorHP);
        Assert.Equal(HotspotState.Secured, next.State);
        Assert.IsType<GarrisonMapTask>(next.GetTaskForCharacter(attacker));
        Assert.False(far.IsFoggy);
        Assert.Equal(HotspotState.Enemy, far.State);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }
}
