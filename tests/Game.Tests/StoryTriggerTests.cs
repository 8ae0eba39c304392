/*
 * Tests each map's story triggers from a table of rows. Each row names a map, a trigger, the
 * sector it sits on, the turn it fires on (0 means when its sector is secured), the first dialog
 * expected, and a setup and an effect check. The theory starts the map with that trigger placed on
 * its sector and runs the setup. It then takes the effect's baseline and either secures the sector
 * or calls PlayToTurn, which clears enemies, sets idle people to garrison and ends turns until the
 * wanted turn starts. Last it checks the dialogs, the effect and that no errors were logged; the
 * facts cover starting resources, the tutorial's boss ending and each map's ending once its win
 * sectors are secured.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;
using Text = IxveVel.Public.Text;

// The story triggers of every map, each on a sector of a layout holding the sectors it names: it fires on its turn
// (at the new turn's start) or when its sector is secured, and gives its dialogs and effects.
public class StoryTriggerTests
{
    static GameManager GM { get { return GameManager.Instance; } }

    // Ends turns as the end-of-turn button does, reading the dialogs, until this turn starts. The enemies are taken
    // off the map first, so that no battle comes in between.
    public static List<string> PlayToTurn(int turn)
    {
        // Dialogs already waiting are read first and kept, so the returned list also holds them;
        // if the turn is already reached the loop never runs and only these come back, which is
        // how PlayToTurn(1) returns a map's intro.
        var shown = Game.ReadDialogs();
        for (int ends = 0; GM.CurrentTurn < turn; ends++)
        {
            // Bounds the ends of turn: for PlayToTurn(3) the fifth pass still below turn 3 fails,
            // and the message carries the last three dialogs read.
            Assert.True(ends < turn + 2, "The turn does not end: " + string.Join(" / ", shown.TakeLast(3)));
            // Cleared on every pass, not once, so that enemies added during the previous end of
            // turn are gone before the next one.
            GM.VisitAllHotspotsInternal(h => h.EnemiesInSector.Clear(), true);
            // The ToList snapshot is taken before any task is added; each location is cast to
            // HotspotInternal, so every person is expected to stand on one.
            foreach (ICharacterState idle in GM.GetPeopleList().Where(c => ((HotspotInternal)c.GetLocation()).GetTaskForCharacter(c) == null).ToList())
            {
                ((HotspotInternal)idle.GetLocation()).AddCharacterToTask(typeof(GarrisonMapTask), idle, false);
            }
            GM.OnPlayerEndActionPhase();
            // Waits at most 200 frames for the player's phase; if it is not reached, the outer
            // loop ends the turn again and its bound eventually fails the test.
            for (int i = 0; i < 200 && GM.CurrentTurnPhase != TurnPhase.PlayerActions; i++)
            {
                Runner.RunFrames(1);
            }
            shown.AddRange(Game.ReadDialogs());
        }
        return shown;
    }

    /// <summary>
    /// These read the values the HUD displays, which the effect checks compare.
    /// </summary>
    static int Food { get { return GM.CurrentFoodDisplay; } }
    static int Scraps { get { return GM.CurrentScrapsDisplay; } }
    static int Leadership { get { return GM.CurrentLeadershipDisplay; } }

    /// <summary>
    /// True when FindCharacterByType finds a character of that type in the game.
    /// </summary>
    static bool Has(Type character)
    {
        return GM.FindCharacterByType(character) != null;
    }

    static int ItemsOf(Type item)
    {
        // Compares the exact runtime type with ==, so items of a subclass are not counted;
        // equipped items are left out.
        return GM.GetUnequippedItems().Count(i => i.ItemLogic.GetType() == item);
    }

    /// <summary>
    /// One case of the theory; Turn 0 means the trigger fires when its sector is secured, and any
    /// other value is the turn at whose start it fires.
    /// </summary>
    public class Row
    {
        /// <summary>
        /// A null FirstText means the trigger must show no dialog at all.
        /// </summary>
        public string Map, Trigger, Sector = "StorySector", FirstText;
        public object[] FirstTextArgs = new object[0];
        public int Turn;
        public Action Setup = () => { };
        /// <summary>
        /// Effect is called once before the trigger fires, so it can read a baseline, and returns
        /// the check run afterwards; the default check always passes.
        /// </summary>
        public Func<Func<bool>> Effect = () => () => true;
        public override string ToString() { return Trigger; }
    }

    static Row OnSecured(string map, string trigger, string firstText)
    {
        return new Row { Map = map, Trigger = trigger, FirstText = firstText };
    }

    static Row OnTurn(string map, string trigger, int turn, string firstText)
    {
        // Turn triggers sit on Sector04 rather than on StorySector.
        return new Row { Map = map, Trigger = trigger, Turn = turn, FirstText = firstText, Sector = "Sector04" };
    }

    static Func<Func<bool>> Gains(Func<int> resource, int amount)
    {
        // The baseline is read when the outer function runs; with Food at 760 then, Gains(() =>
        // Food, 40) passes only at exactly 800, so a larger or smaller change fails.
        return () => { int before = resource(); return () => resource() == before + amount; };
    }

    /// <summary>
    /// Trigger names must be unique, since the theory finds its row with Single from the name
    /// alone.
    /// </summary>
    public static readonly Row[] Rows =
    {
        OnSecured("Map0", "Map0StoryBridge", "Map0StoryBridge010"),
        OnSecured("Map0", "Map0StoryDietrich", "Map0StoryDietrich010"),
        new Row { Map = "Map0", Trigger = "Map0StoryGate", FirstText = "Map0StoryGate010", Sector = "StorySector",
            Effect = () => () => Has(typeof(FatherCharacter)) && TutorialManager.HasFoundFather },
        new Row { Map = "Map0", Trigger = "Map0StoryHelp", FirstText = "Map0StoryHelp010", Setup = () => TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_Break2),
            Effect = () => () => Game.Step == TutorialSequence.Tutorial_Fortify1 },
        new Row { Map = "Map0", Trigger = "Map0StoryMeregan", FirstText = "Map0StoryMeregan010",
            Effect = () => { int food = Food, leadership = Leadership; return () => Has(typeof(MereganCharacter)) && Food == food + 500
                && Leadership == leadership + 10 && TutorialManager.ShowFullStatsBar && Game.Step == TutorialSequence.Tutorial_Healing1; } },
        new Row { Map = "Map0", Trigger = "Map0StoryObjectives", Turn = 2, FirstText = "Map0StoryObjectives010", Sector = "Sector04",
            Setup = () => TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_EndTurn4),
            Effect = () => () => Game.Step == TutorialSequence.Tutorial_Break3_Until_Tavern },
        new Row { Map = "Map0", Trigger = "Map0StoryTavern", FirstText = "Map0StoryTavern010",
            Setup = () => TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_Break3_Until_Tavern),
            Effect = () => () => Game.Step == TutorialSequence.Tutorial_Recruiting1 },
        new Row { Map = "Map0", Trigger = "Map0StoryFortify", Setup = () => TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_Break4_Until_Fortify),
            Effect = () => () => Game.Step == TutorialSequence.Tutorial_Fortify1 },
        OnTurn("Map1", "Map01StoryIntro", 1, "Map01StoryIntro010"),
        OnSecured("Map1", "Map01StoryEntrance", "Map01StoryEntrance010"),
        new Row { Map = "Map1", Trigger = "Map01StoryTavern", FirstText = "ReportNewTavern", FirstTextArgs = new object[] { "first", "1" } },
        OnSecured("Map1", "Map01StoryBurrito", null),
        OnTurn("Map1", "Map01TutorialSpawn", 15, "Map01SpawnDialog010"),
        OnTurn("Map02", "Map02StoryIntro", 1, "Map02StoryIntro010"),
        new Row { Map = "Map02", Trigger = "Map02StoryInvasion", FirstText = "Map02StoryInvasion010",
            Effect = () => () => !Game.Sector("Elevator_Sector02").IsStationary },
        OnSecured("Map02", "Map02StoryMislead", "Map02StoryMislead010"),
        new Row { Map = "Map02", Trigger = "Map02DeactivateMislead",
            Effect = () => () => (bool)GM.GetData("FortressHasBeenDiscovered", false) },
        OnSecured("Map02", "Map02StoryPlug", "Map02StoryPlug020"),
        OnSecured("Map02", "Map02StoryWorkshop", "Map02StoryWorkshop010"),
        OnSecured("Map02", "Map02StoryDocks", "Map02StoryDocks010"),
        OnTurn("Map03", "Map03StoryIntro", 1, "Map03StoryIntro010"),
        new Row { Map = "Map03", Trigger = "Map03StoryLeader", FirstText = "Map03StoryLeader010", Effect = Gains(() => Leadership, 25) },
        new Row { Map = "Map03", Trigger = "Map03StoryLoot1", FirstText = "Map03StoryLoot010", Effect = Gains(() => Food, 40) },
        new Row { Map = "Map03", Trigger = "Map03StoryLoot2", FirstText = "Map03StoryLoot020", Effect = Gains(() => Scraps, 25) },
        OnSecured("Map03", "Map03StoryMechanic", "Map03StoryMechanic010"),
        OnSecured("Map03", "Map03StoryPressure", "Map03StoryPressure010"),
        new Row { Map = "Map03", Trigger = "Map03StoryWondor", FirstText = "Map03StoryWondor010", Effect = () => () => Has(typeof(WondorCharacter)) },
        new Row { Map = "Map03", Trigger = "Map03TestSpawningTrigger", Turn = 4, FirstText = "SuperBreachSpawnText",
            Effect = () => () => Game.Sector("StorySector").EnemiesInSector.Count(typeof(SuperBreachMonsterMap3)) == 1 },
        OnTurn("Map04", "Map04StoryIntro", 1, "Map04StoryIntro010"),
        new Row { Map = "Map04", Trigger = "Map04StoryLoot", FirstText = "Map04StoryLoot010", Effect = Gains(() => Food, 40) },
        new Row { Map = "Map04", Trigger = "Map04StoryShips", FirstText = "Map04StoryShips010",
            Effect = () => () => Game.Sector("sector48").EnemiesInSector.Count(typeof(RaiderMonster)) >= 2 },
        new Row { Map = "Map04", Trigger = "Map04StorySophia1", Turn = 5, FirstText = "Map04StorySophia010",
            Setup = () => Game.Sector("sector19").UpdateState(HotspotState.Secured) },
        new Row { Map = "Map04", Trigger = "Map04StoryJoining", Turn = 2, FirstText = "Map04StoryJoining010",
            Setup = () =>
            {
                // Both sectors are secured and the character of type LeoricCharacter is moved to
                // sector42 before turn 2 starts, and the effect then reads the
                // Map04GroupsHaveJoined flag.
                Game.Sector("sector19").UpdateState(HotspotState.Secured);
                Game.Sector("sector42").UpdateState(HotspotState.Secured);
                GM.TeleportPerson(GM.FindCharacterByType(typeof(LeoricCharacter)), Game.Sector("sector42"));
            },
            Effect = () => () => (bool)GM.GetData("Map04GroupsHaveJoined", false) },
        OnTurn("Map05", "Map05StoryIntro", 1, "Map05StoryIntro010"),
        new Row { Map = "Map05", Trigger = "Map05StoryKasem", FirstText = "Map05StoryKasem010", Effect = () => () => Has(typeof(KasemCharacter)) },
        new Row { Map = "Map05", Trigger = "Map05StoryLoot", FirstText = "Map05StoryLoot010", Effect = Gains(() => Scraps, 200) },
        new Row { Map = "Map05", Trigger = "Map05StoryFiodor", FirstText = "Map05StoryFiodor010", Effect = () => () => Has(typeof(FiodorCharacter)) },
        OnTurn("Map6", "Map06StoryIntro", 1, "Map06StoryIntro010"),
        new Row { Map = "Map6", Trigger = "Map06StoryEldrich", FirstText = "Map06StoryEldrich010",
            Effect = () => { int scraps = Scraps; return () => Has(typeof(UrielCharacter)) && Scraps == scraps + 50; } },
        new Row { Map = "Map6", Trigger = "Map06StoryGrigori", FirstText = "Map06StoryGrigori010", Effect = () => () => Has(typeof(GrigoriCharacter)) },
        OnSecured("Map6", "Map06StoryGuerilla", "Map06StoryGuerilla010"),
        new Row { Map = "Map6", Trigger = "Map06StoryMeregan", FirstText = "Map06StoryMeregan010", Effect = () => () => Has(typeof(MereganCharacter)) },
        OnSecured("Map6", "Map06StoryPinpoint1", "Map06StoryPinpoint010"),
        OnSecured("Map6", "Map06StoryPinpoint2", "Map06StoryPinpoint020"),
        OnSecured("Map6", "Map06StoryPinpoint3", "Map06StoryPinpoint030"),
        new Row { Map = "Map6", Trigger = "Map06ScriptedSuperBreach", Turn = 6, FirstText = "SuperBreachSpawnText",
            Effect = () => () => Game.Sector("StorySector").EnemiesInSector.Count(typeof(SuperBreachMonsterMap6)) == 1 },
        OnTurn("Map7", "Map07StoryIntro", 1, "Map07StoryIntro010"),
        new Row { Map = "Map7", Trigger = "Map07StoryFactory1", FirstText = "Map07StoryFactories010", Effect = () => () => ItemsOf(typeof(ElectroBomb)) == 1 },
        new Row { Map = "Map7", Trigger = "Map07StoryFactory2", FirstText = "Map07StoryFactories020", Effect = () => () => ItemsOf(typeof(FullPlate)) == 1 },
        new Row { Map = "Map7", Trigger = "Map07StoryFactory3", FirstText = "Map07StoryFactories030", Effect = () => () => ItemsOf(typeof(ElectroBomb)) == 1 },
        new Row { Map = "Map7", Trigger = "Map07StoryFactory4", FirstText = "Map07StoryFactories040", Effect = Gains(() => Scraps, 100) },
        new Row { Map = "Map7", Trigger = "Map07ScriptedSuperBreach", Sector = "Sector15", Turn = 2, FirstText = "SuperBreachSpawnText",
            Setup = () => { Game.Sector("Sector15").UpdateState(HotspotState.Secured); Game.Sector("Sector21").UpdateState(HotspotState.Secured); },
            Effect = () => () => Game.Sector("Sector15").State == HotspotState.Enemy
                && Game.Sector("Sector15").EnemiesInSector.Count(typeof(SuperBreachMonsterMap3)) == 1 },
    };

    public static IEnumerable<object[]> Names()
    {
        // Only the trigger name is passed, so every case is labelled by it.
        return Rows.Select(row => new object[] { row.Trigger });
    }

    [Theory]
    [MemberData(nameof(Names))]
    public void TheTriggerFiresOnItsTurnOrSectorAndGivesItsDialogsAndEffects(string trigger)
    {
        // Single throws when no row has this name or more than one does.
        Row row = Rows.Single(r => r.Trigger == trigger);
        var triggers = new List<(string, string)> { (row.Sector, row.Trigger) };
        if (row.Map == "Map7")
        {
            // Every Map7 row also starts with Map07TakeGoal on Sector15 and Sector21, the two
            // sectors the Map07ScriptedSuperBreach setup secures.
            triggers.Add(("Sector15", "Map07TakeGoal"));
            triggers.Add(("Sector21", "Map07TakeGoal"));
        }
        Game.StartMap(row.Map, null, triggers.ToArray());
        // Rows firing on turn 1 leave the intro unread so PlayToTurn(1) returns it; the other rows
        // read it here, and it is then replaced, so the intro does not count as the trigger's
        // dialog.
        var shown = row.Turn == 1 ? new List<string>() : Game.ReadDialogs();
        // The setup runs before the baseline is taken, so a Gains check measures only what the
        // trigger adds, not what the setup changed.
        row.Setup();
        Func<bool> effect = row.Effect();

        if (row.Turn == 0)
        {
            // Securing the sector is what fires a Turn 0 trigger; only the dialogs read after it
            // are kept.
            Game.Sector(row.Sector).UpdateState(HotspotState.Secured);
            shown = Game.ReadDialogs();
        }
        else if (row.Turn == 1)
        {
            shown = PlayToTurn(1);
        }
        else
        {
            // A turn trigger must not have spoken before its turn, judged on the dialogs read
            // right after the map started.
            Assert.DoesNotContain(Text.Get(row.FirstText).Translate(), shown);
            shown = PlayToTurn(row.Turn);
        }

        if (row.FirstText != null)
        {
            string expected = Text.Get(row.FirstText, row.FirstTextArgs).Translate();
            // Only the part before the first '{' is compared, so any placeholder left unfilled
            // cannot break the match; with no '{' the whole text is the prefix, and the dialog
            // only has to start with it.
            Assert.Contains(shown, text => text.StartsWith(expected.Split('{')[0]));
        }
        else
        {
            Assert.Empty(shown);
        }
        Assert.True(effect());
        Assert.Empty(Game.Errors);
    }

    // Map05's: three resources, each of its own amount (the other maps' init triggers set theirs the same way)
    [Fact]
    public void TheInitTriggerSetsTheStartingResourcesAtTheInitPhase()
    {
        // Map05 alone is started, with no extra trigger, and its values are read at turn 1.
        Game.StartMap("Map05");

        Assert.Equal(1, GM.CurrentTurn);
        // The tuple is compared in the order Leadership, Food, Scraps.
        Assert.Equal((500, 800, 400), (Leadership, Food, Scraps));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheTutorialsLastAttackWithTheFatherBringsTheEndingAndTheBoss()
    {
        // The gate trigger on StorySector and the boss trigger on Sector 11 are both placed;
        // securing StorySector then fires the gate trigger.
        Game.StartMap("Map0", null, ("StorySector", "Map0StoryGate"), ("Sector 11", "Map0StoryBoss"));
        Game.ReadDialogs();
        Game.Sector("StorySector").UpdateState(HotspotState.Secured);
        Game.ReadDialogs();
        // The tutorial is set to this step before the attack, since the ending is tested from it.
        TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_Break5);

        // everyone dragged onto the boss's sector, as the player drops a selection there
        foreach (ICharacterState character in GM.GetPeopleList().ToList())
        {
            CharacterTokenSelector.Instance.SelectCharacter(character);
        }
        // Selection, the dragging flag, StartPeopleDrag and MovePeople run in this order, as a
        // dropped selection would, and must produce an attack task on Sector 11.
        CharacterTokenSelector.Instance.IsDraggingCharacters = true;
        GM.StartPeopleDrag();
        GM.MovePeople(Game.Sector("Sector 11"));
        Assert.NotNull(Game.Sector("Sector 11").GetTaskBeingPerformed<AttackMapTask>());
        GM.OnPlayerEndActionPhase();
        var shown = Game.ReadDialogs();
        // Up to 100 frames are run until the battle phase is reached; the asserts below then fail
        // if it was not.
        for (int i = 0; i < 100 && GM.CurrentTurnPhase != TurnPhase.ManageBattles; i++)
        {
            Runner.RunFrames(1);
        }

        Assert.Contains(Text.Get("Map0StoryEnding010").Translate(), shown);
        Assert.True(Map0StoryEnding.TutorialBossBattlePlayed);
        Assert.Equal(TurnPhase.ManageBattles, GM.CurrentTurnPhase);
        Assert.Equal(1, Game.Sector("Sector 11").EnemiesInSector.Count(typeof(IvarDemeryon)));
        // The boss's sector must hold one IvarDemeryon and eight EliteSoldierMonster enemies.
        Assert.Equal(8, Game.Sector("Sector 11").EnemiesInSector.Count(typeof(EliteSoldierMonster)));
        Assert.Empty(Game.Errors);
    }

    [Theory]
    [InlineData("Map02", "Map02StoryEnding010", "DockSector017", "GenericSectorCity15", "Elevator_Sector12")]
    [InlineData("Map03", "Map03StoryEnding010", "Sector 37")]
    [InlineData("Map04", "Map04StoryEnding010", "sector43")]
    [InlineData("Map05", "Map05StoryEnding010", "Sector37")]
    [InlineData("Map6", "Map06StoryEnding010", "Sector02", "Sector03", "Sector07")]
    public void WithItsWinSectorsSecuredTheMapsEndingPlaysAtTheNextTurnThenTheVictoryScreen(string map, string firstText, params string[] winSectors)
    {
        Game.StartMap(map);
        // Every win sector but the first is secured; for a map with a single win sector, Skip(1)
        // secures nothing.
        foreach (string name in winSectors.Skip(1))
        {
            Game.Sector(name).UpdateState(HotspotState.Secured);
        }
        // With one win sector still open, turn 2 brings neither the ending dialog nor the victory.
        Assert.DoesNotContain(Text.Get(firstText).Translate(), PlayToTurn(2));
        Assert.False(NGUIVictoryScreen.Instance.IsVictorious);

        Game.Sector(winSectors[0]).UpdateState(HotspotState.Secured);

        // Once the first win sector is secured too, the ending shows at the start of turn 3 and
        // the victory follows, so all listed sectors are needed.
        Assert.Contains(Text.Get(firstText).Translate(), PlayToTurn(3));
        Assert.True(NGUIVictoryScreen.Instance.IsVictorious);
        Assert.Empty(Game.Errors);
    }
}
