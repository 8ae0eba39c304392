/*
 * Exercises the game's rules through its own classes. It covers save versioning and config
 * reading, the text parser and translation modes, resource and monster bags, XP and level caps,
 * recruiting and food upkeep, secure paths and exploration events, and battle rounds and walls.
 * Most tests start a map or the main menu through Game, change state directly on the managers,
 * sectors or bags, and advance with Runner.RunFrames. They then assert on state, the queued dialog
 * count, the screen lines and Game.Errors. Warnings are caught by subscribing RecordWarning only
 * around the call under test and unsubscribing in a finally block.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the jobs rest on, through the game's own classes.
public class RulesTests
{
    /// <summary>
    /// GameManager.Instance is re-read on every use rather than stored, so after a test starts a
    /// map or the menu it gives whatever instance is current at that moment.
    /// </summary>
    static GameManager GM => GameManager.Instance;

    /// <summary>
    /// Static and shared by every test in the class, so each test that reads it clears it first;
    /// otherwise entries from an earlier test would count.
    /// </summary>
    static readonly List<string> Warnings = new List<string>();
    /// <summary>
    /// Handler for Application.logMessageReceived that keeps only the text of Warning entries and
    /// drops the stack trace and every other log type.
    /// </summary>
    static void RecordWarning(string text, string stack, LogType type)
    {
        if (type == LogType.Warning) Warnings.Add(text);
    }

    /// <summary>
    /// Saves slot "1" and rewrites the written XML's serialization version to 1. It then checks two
    /// paths: loading a file that was never saved throws FileNotFoundException while the game keeps
    /// running with no error logged, and loading the edited save through the scene transition
    /// reports the version mismatch and shows the crash popup.
    /// </summary>
    [Fact]
    public void ASaveOfAnotherVersionIsRefusedWithTheCrashPopupAndAMissingSaveFailsBeforeTheGameStops()
    {
        Game.StartMap();
        GM.Serializer.SaveGame("1");
        string file = GeneralConfig.GenerateSaveFileName("1");
        string path = Path.Combine(Application.persistentDataPath, file);
        string version = "serializationVersion=\"" + IxveVel.InternalGameCode.Serialization.Serializer.SERIALIZATION_VERSION + "\"";
        // Proving the current version attribute is in the file first makes sure the Replace on the
        // next line really changes it.
        Assert.Contains(version, File.ReadAllText(path));
        File.WriteAllText(path, File.ReadAllText(path).Replace(version, "serializationVersion=\"1\""));

        // The exception reaches the caller directly; GameStarted still being true and the empty
        // error list show the failed load neither stopped the game nor logged an error.
        Assert.Throws<FileNotFoundException>(() => GM.Serializer.LoadGameFromDisk("SC.save.none.xml"));
        Assert.True(GM.GameStarted);
        Assert.Empty(Game.Errors);

        // The load through the scene transition runs over frames, so the error and the popup are
        // only checked after five frames.
        ScenesTransitions.LoadUserSave(file);
        Runner.RunFrames(5);
        // The expected message has two spaces after the '!' and names both the found value 1 and
        // the current version constant.
        Assert.Equal("Error: Invalid serialization version!  Found 1, expected " + IxveVel.InternalGameCode.Serialization.Serializer.SERIALIZATION_VERSION, Game.Errors[0]);
        Assert.Contains("== GAME CRASHED! ==", StandInPlayer.ScreenLines());
    }

    /// <summary>
    /// Serializable type that is not the player configs; its OnDeserialized callback sets a static
    /// flag, so a test can tell whether the formatter ever built one.
    /// </summary>
    [Serializable]
    public class NotPlayerConfigs
    {
        public static bool Deserialized;
        [OnDeserialized]
        void Done(StreamingContext context) { Deserialized = true; }
    }

    /// <summary>
    /// Writes a BinaryFormatter payload of NotPlayerConfigs where the config file lives, then
    /// restarts to the menu reading that folder. The type must be rejected before any object is
    /// built, so the flag stays false, and the defaults stand instead.
    /// </summary>
    [Fact]
    public void PlayerConfigsHoldingAnotherTypeAreRefusedUnreadAndTheDefaultsKept()
    {
        Game.StartToMainMenu();
        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, Init.ConfigDataFile)))
        {
            new BinaryFormatter().Serialize(file, new NotPlayerConfigs());
        }
        // Cleared because the flag is static and could still be true from an earlier run.
        NotPlayerConfigs.Deserialized = false;
        // Set away from its default so that reading 0.4 afterwards shows the defaults were
        // applied, not just left in place.
        GeneralConfig.MusicVolume = 0f;

        // Passing the folder makes this start read the config file just written there.
        Game.StartToMainMenu(Application.persistentDataPath);

        Assert.False(NotPlayerConfigs.Deserialized);
        Assert.Equal(0.4f, GeneralConfig.MusicVolume);
        Assert.Equal(1920, Screen.width);
        Assert.True(GM.ShouldShowMainMenuUI);
        Assert.Empty(Game.Errors);
    }

    // A language of one crafted file, read as LoadLanguage reads Texts/<language> from the resources.
    static void LoadTestLanguage(string text)
    {
        // LoadLanguage looks languages up by name under Texts, so a folder named RulesTest becomes
        // a language of that name holding one file, Rules.txt.
        string dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Texts", "RulesTest");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "Rules.txt"), text);
        // Created only when missing, so the helper works whether or not a game start has already
        // made the instance.
        if (TextManager.Instance == null)
        {
            TextManager.CreateInstance();
        }
        // The finally deletes the folder even if loading throws, so no test language stays for
        // later runs; the texts already loaded stay in the TextManager.
        try
        {
            TextManager.Instance.LoadLanguage("RulesTest");
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TheTextParserJoinsLinesSkipsCommentsAndReportsStrayTextEmptyAndDoubledIds()
    {
        // Cleared because the assertion below expects exactly one error, the doubled id.
        Game.Errors.Clear();
        Warnings.Clear();
        // Subscribed only for the load, so warnings from other code are not counted.
        Application.logMessageReceived += RecordWarning;
        try
        {
            LoadTestLanguage("stray\n// ::Hidden::\n::Joined::\n   first line  \n\nsecond\\nthird\n::Empty::\n::Twice::\na\n::Twice::\nb");
        }
        finally
        {
            Application.logMessageReceived -= RecordWarning;
        }

        Assert.Equal("first line second\nthird", TextManager.Instance.Translate("Joined"));
        Assert.Equal("", TextManager.Instance.Translate("Empty"));
        Assert.Equal("b", TextManager.Instance.Translate("Twice"));
        Assert.Empty(TextManager.Instance.FindIdsStartingWith("Hidden"));
        Assert.Contains(Warnings, w => w.Contains("Unexpected text at line 1 in Rules: stray"));
        Assert.Contains(Warnings, w => w.Contains("::Empty:: has no text"));
        Assert.Equal(new[] { "Error: ID translated twice: Twice" }, Game.Errors);
        // An unknown id is not an error: Translate returns a text starting with !!MISSING.
        Assert.StartsWith("!!MISSING", TextManager.Instance.Translate("NoSuchKey"));
        // Puts English back, since the TextManager instance is shared with later tests.
        TextManager.Instance.LoadLanguage("English");
    }

    [Fact]
    public void NestedTextsAreTranslatedIntoTheirFormatAndTheModesMaskOrNameTheText()
    {
        // Three ids, where Has formats the other two and a plain number.
        LoadTestLanguage("::Has::\n{0} has {1} {2}\n::Name::\nOld Man\n::Thing::\nscraps");
        try
        {
            // The nested Text arguments are translated before they fill the format, giving 'Old
            // Man' and 'scraps' rather than their ids.
            Assert.Equal("Old Man has 3 scraps", Text.Get("Has", Text.Get("Name"), 3, Text.Get("Thing")).Translate());
            // The argument is a plain string, so 'Name' is inserted as it is and not looked up as
            // an id.
            Assert.Equal("Name is not an id", UntranslatedText.CreateFakeText("{0} is not an id", "Name").Translate());
            TextManager.Instance.SetTextManagerMode(TextManager.TextManagerMode.Asterix);
            // 'Old Man' comes out as '*** ***', with the space between the masked words kept.
            Assert.Equal("*** ***", Text.Get("Name").Translate());
            TextManager.Instance.SetTextManagerMode(TextManager.TextManagerMode.DisplayIds);
            Assert.Equal("::Name::", Text.Get("Name").Translate());
        }
        finally
        {
            // The mode and the language are reset even if an assertion fails, since the instance
            // is shared with every later test.
            TextManager.Instance.SetTextManagerMode(TextManager.TextManagerMode.Normal);
            TextManager.Instance.LoadLanguage("English");
        }
    }

    [Fact]
    public void BagsAddLootOnceAndSubtractingRemovesEveryCopy()
    {
        var a = new ResourcesBag { Food = 5, Scraps = 2, Leadership = 1 };
        a.AddLootItem(typeof(ChainShirt));
        a.AddLootItem(typeof(ChainShirt));
        var b = new ResourcesBag { Food = 1, Scraps = 4 };
        b.AddLootItem(typeof(ChainShirt));
        b.AddLootItem(typeof(FullPlate));

        // The operators return new bags: a still holds its own two shirts afterwards, as checked
        // below.
        ResourcesBag sum = a + b;
        ResourcesBag rest = a - b;

        // Resource order is Food, Scraps, Leadership: the sum is 5+1, 2+4, 1+0 = 6, 6, 1. Its loot
        // is three items, not four: b's ChainShirt is not added on top of a's two, but its
        // FullPlate is.
        Assert.Equal(new[] { 6, 6, 1 }, ResourcesBag.GetResourceTypes().Select(sum.GetResource));
        Assert.Equal(new[] { typeof(ChainShirt).FullName, typeof(ChainShirt).FullName, typeof(FullPlate).FullName }, sum.LootItems);
        // The difference is 5-1, 2-4, 1-0 = 4, -2, 1, so a resource can go negative. Every
        // ChainShirt copy is removed, and so is the FullPlate that a never had.
        Assert.Equal(new[] { 4, -2, 1 }, ResourcesBag.GetResourceTypes().Select(rest.GetResource));
        Assert.Empty(rest.LootItems);
        Assert.Equal(2, a.LootItems.Count);
        // A bag minus itself has zero of every resource and no loot, which IsEmpty reports.
        Assert.True((a - a).IsEmpty);
    }

    [Fact]
    public void TheTavernOffersTheThreeLevelsBelowTheCapAndAStarvingUpkeepClosesRecruitingAndStopsFoodAtZero()
    {
        Game.StartMap();
        foreach (HotspotInternal h in UnityEngine.Object.FindObjectsOfType<HotspotInternal>())
        {
            h.EnemiesInSector.Clear();
        }
        var levels = new Tavern().GetGameplayActions().Cast<RecruitAction>().Select(r => r.RecruitLevel);
        // the three levels below the map's level cap, lowest first
        Assert.Equal(new[] { 6, 7, 8 }, levels);
        GM.SetupResources(new ResourcesBag { Food = 1, Scraps = 2, Leadership = 3 });
        GM.InvalidateUIValues();
        Runner.RunFrames(1);
        Assert.True(GM.FoodOutcome < -1);
        Assert.True(GM.IsOutOfFood);
        Assert.False(GM.CanRecruit);
        // Expected scraps after the turn: the 2 set above plus what the turn generates, since
        // starving does not touch scraps.
        int scraps = 2 + GM.ScrapsGenerated;

        Game.EndTurn();

        // Food stops at 0 instead of going negative.
        Assert.Equal(0, GM.CurrentFoodDisplay);
        Assert.Equal(scraps, GM.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    // A mechanic below level 5 gains XP up to one short of level 5's threshold, then that one: one level up, and the
    // bombardment unlocked (MapJobsTests levels a mechanic up to 2 at the upkeep)
    [Fact]
    public void XPUpToALevelsThresholdLevelsUpAndUnlocksTheClasssSkill()
    {
        Game.StartMap("Map03");
        CharacterStateInternal c = Game.People.First(p => p.CharacterInfo.Archetype == GenericCharacterArchetype.Mechanic && p.CharacterLevel < 5);
        // XPNeededPerLevels is indexed by level minus 2 and holds totals, so index 3 is the total
        // for level 5; adding that total minus one minus the current XP leaves the mechanic one
        // point short, at level 4.
        c.GainXP(GameConfig.XPNeededPerLevels[5 - 2] - 1 - c.XP);
        Assert.Equal(4, c.CharacterLevel);
        Assert.DoesNotContain(c.GetAvailableTasksForCharacter(false), t => t is BombardmentMapTask);
        // Counted before the last point, so the level-up shows as exactly one more queued dialog.
        int dialogs = GM.NumberOfQueuedDialogs;

        c.GainXP(1);

        Assert.Equal(5, c.CharacterLevel);
        Assert.Contains(c.GetAvailableTasksForCharacter(false), t => t is BombardmentMapTask);
        Assert.Equal(dialogs + 1, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void XPStopsAtTheMapsLevelCap()
    {
        Game.StartMap();
        CharacterStateInternal c = Game.People[0];
        // 10000 XP is far past the cap: the level stops at the cap, XP is held at the cap level's
        // total, and XPNeededForNextLevel reports -1.
        c.GainXP(10000);
        int cap = GameConfig.GetLevelCapForMap(GM.CurrentMapLevel);
        Assert.Equal(cap, c.CharacterLevel);
        Assert.Equal(GameConfig.XPNeededPerLevels[cap - 2], c.XP);
        Assert.Equal(-1, c.XPNeededForNextLevel);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void MonstersAreCountedRemovedByTypeAndCopiedApart()
    {
        Game.StartMap();
        var bag = new MonstersBag();
        bag.AddMonster(new RaiderMonster(), 3);
        IMonsterState weak = bag.GetAllMonsters().First();
        ((MonsterStateInternal)weak).CurrentHP = 4;
        // The copy is taken after the HP change, so it holds the wounded raider too.
        MonstersBag copy = bag.CreateCopy();

        // Strength is the sum of current HP: the wounded raider's 4 plus two full raiders' MaxHP.
        Assert.Equal(4 + 2 * ((MonsterStateInternal)weak).MaxHP, bag.GetTotalStrengthForAllBattleTypes());
        Assert.Same(weak, bag.GetMonstersSortedByPower().Last());
        // The wounded raider is first in the bag and last in power order, yet it is the one left
        // after removing two of its type.
        bag.RemoveForType(typeof(RaiderMonster), 2);

        Assert.Equal(1, bag.Count(typeof(RaiderMonster)));
        Assert.Same(weak, bag.GetAllMonsters().Single());
        // The copy still counts three after the removal and shares no monster object with the bag.
        Assert.Equal(3, copy.Count());
        Assert.DoesNotContain(copy.GetAllMonsters(), m => bag.GetAllMonsters().Contains(m));

        // a copy keeps each monster's kind, and the monsters copied stay their own logic's state
        var kinds = new MonstersBag();
        kinds.AddMonster(new EliteSoldierMonster());
        kinds.AddMonster(new FrenzySwarmMonster());
        kinds.AddMonster(new IvarDemeryon());
        MonstersBag kindsCopy = kinds.CreateCopy();
        Assert.Equal(kinds.GetAllMonsters().Select(m => m.MonsterLogic.GetType()), kindsCopy.GetAllMonsters().Select(m => m.MonsterLogic.GetType()));
        // Each original monster's logic points back to that same state object.
        Assert.All(kinds.GetAllMonsters(), m => Assert.Same(m, m.MonsterLogic.MonsterState));
    }

    // Two super breaches in a sector lead its enemy tokens, and sorting the tokens again keeps their order.
    [Fact]
    public void TwoSuperBreachesInASectorKeepTheirOrderWhenItsTokensAreSortedAgain()
    {
        Game.StartMap();
        HotspotInternal sector = Game.Sector("Sector02");
        var breaches = new MonstersBag();
        breaches.AddMonster(new SuperBreachMonster(), 2);
        sector.SpawnNewEnemies(breaches);
        Runner.RunFrames(1);
        // Tokens marked destroyed are skipped, so Single finds the one live token showing each
        // breach.
        Func<List<int>> order = () => breaches.GetAllMonsters()
            .Select(m => UnityEngine.Object.FindObjectsOfType<EnemyToken>().Single(t => t.Enemy == m && !t.HasBeenDestroyed).GetComponent<SpriteRenderer>().sortingOrder).ToList();
        List<int> before = order();
        // The two breaches take orders 100 and 95; sorting here ignores which one leads, while the
        // check after sorting again needs each breach to keep its own.
        Assert.Equal(new[] { 100, 95 }, before.OrderByDescending(o => o));

        sector.SortCharacterTokens();
        Assert.Equal(before, order());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ASecurePathRunsOnlyThroughSecuredSectors()
    {
        Game.StartMap();
        // Sector01 and Sector02 are linked at once, but Sector03 becomes reachable from Sector01
        // only after Sector02 is secured.
        Assert.True(SectorsPathfinding.AreTwoSectorsLinkedByASecurePath(Game.Sector("Sector01"), Game.Sector("Sector02")));
        Assert.False(SectorsPathfinding.AreTwoSectorsLinkedByASecurePath(Game.Sector("Sector01"), Game.Sector("Sector03")));
        Game.Sector("Sector02").UpdateState(HotspotState.Secured);
        Assert.True(SectorsPathfinding.AreTwoSectorsLinkedByASecurePath(Game.Sector("Sector01"), Game.Sector("Sector03")));
    }

    [Fact]
    public void ASectorLostBeforeTheReportPlaysNoRandomEventAndASectorQueuesOnlyOnce()
    {
        Game.StartMap();
        HotspotInternal sector = Game.Sector("Sector02");
        // Securing twice queues the sector for an exploration event only once. Because it is Enemy
        // again at the report, it is skipped with a single warning and no dialog.
        sector.UpdateState(HotspotState.Secured);
        sector.UpdateState(HotspotState.Enemy);
        sector.UpdateState(HotspotState.Secured);
        sector.UpdateState(HotspotState.Enemy);
        int dialogs = GM.NumberOfQueuedDialogs;
        Warnings.Clear();
        Application.logMessageReceived += RecordWarning;
        try
        {
            RandomEventsManager.OnEndOfTurnReport();
        }
        finally
        {
            Application.logMessageReceived -= RecordWarning;
        }

        Assert.Single(Warnings, w => w.Contains("cannot trigger an exploration event there"));
        Assert.Equal(dialogs, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ASectorQueuedInAGameLeftBeforeItsReportIsDroppedAtTheNextGamesReport()
    {
        Game.StartMap();
        Game.Sector("Sector02").UpdateState(HotspotState.Secured);
        // Starting another map leaves the game in which Sector02 was secured and queued, and this
        // game's report must drop that entry.
        Game.StartMap();
        int dialogs = GM.NumberOfQueuedDialogs;

        // Run on another thread with a 10-second limit, so a report that never returns fails the
        // test instead of blocking the run.
        Assert.True(Task.Run(RandomEventsManager.OnEndOfTurnReport).Wait(10000));
        Assert.Equal(dialogs, GM.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    // Raiders of the given total points: full ones and one holding the remainder.
    static OngoingBattleState Fight(int points, params CharacterStateInternal[] allies)
    {
        var bag = new MonstersBag();
        // Zero or negative points give an empty bag. If MaxHP were 10, 25 points would make
        // raiders of 10, 10 and 5.
        while (points > 0)
        {
            bag.AddMonster(new RaiderMonster());
            var raider = (MonsterStateInternal)bag.GetAllMonsters().Last();
            raider.CurrentHP = Math.Min(points, raider.MaxHP);
            points -= raider.CurrentHP;
        }
        // Both sectors are Sector02 and the type is Attack, so no walls take part; the theory
        // below shows an Attack leaves the walls alone.
        return new OngoingBattleState(new BattleStateInternal(bag, allies, Game.Sector("Sector02"), Game.Sector("Sector02"), BattleType.Attack));
    }

    [Fact]
    public void ARoundDealsHalfTheSidesPointsTheBlockersArmorLessensTheBlowAndTheRestGoesOn()
    {
        Game.StartMap();
        CharacterStateInternal strong = Game.People.OrderByDescending(p => p.CurrentHP).First();
        CharacterStateInternal weak = Game.People.OrderBy(p => p.CurrentHP).First();
        weak.EquipItem(GM.CreateItemAndAddItemToGlobalInventory(new ChainShirt()));
        // Worked: strong 20 and weak 6 give allies 26, so Fight gets 26+6+8+13 = 53. The allies'
        // half, 13, leaves the enemies at 40. Their half, 20, less armor 4 is 16. That fells
        // weak's 6, and the other 10 hits strong, leaving the allies at 26-16 = 10, which is 26 -
        // ceil(32*0.5).
        int allies = strong.CurrentHP + weak.CurrentHP;
        // the enemies are left with allies + weak + 8 points: their blow, less the armor 4, is more than the blocker has
        OngoingBattleState battle = Fight(allies + weak.CurrentHP + 8 + Mathf.CeilToInt(allies * 0.5f), strong, weak);
        // The default blocker is the ally with the most HP; it is swapped for the armored weak one
        // so the armor takes part in the blow.
        Assert.Same(strong, battle.SelectedBlocker.Character);
        BattleFigurine blocker = battle.SortedAllies.Single(f => f.Character == weak);
        battle.SelectedBlocker = blocker;
        Assert.Equal(4, blocker.Armor);

        battle.PerformBattleTurnStart();
        Assert.Equal(allies + weak.CurrentHP + 8, battle.GetTotalEnemyPoints());
        // The enemy points are spread over the raiders so that no two differ by more than one.
        Assert.True(battle.SortedEnemies.Max(e => e.CombatPoints) - battle.SortedEnemies.Min(e => e.CombatPoints) <= 1);
        Assert.Equal(allies, battle.GetTotalAlliesPoints());
        // 120 frames let the round play out until turn 2 has begun.
        Runner.RunFrames(120);

        Assert.Equal(2, battle.BattleTurn);
        Assert.Equal(0, blocker.CombatPoints);
        // the fallen blocker is replaced by the strongest one standing
        Assert.Same(strong, battle.SelectedBlocker.Character);
        Assert.Equal(allies - Mathf.CeilToInt((allies + weak.CurrentHP) * 0.5f), battle.GetTotalAlliesPoints());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnItemsPercentDamageIsRoundedUpOnEveryEnemyAndASkippedTurnSparesTheAllies()
    {
        Game.StartMap();
        // 201 points of raiders against the single ally with the most HP.
        OngoingBattleState battle = Fight(201, Game.People.OrderByDescending(p => p.CurrentHP).First());
        int[] before = battle.SortedEnemies.Select(e => e.CombatPoints).ToArray();

        battle.DamageHP(15);
        // Each enemy loses the ceiling of 15% of its own points; 10 points would lose 2, since 1.5
        // rounds up.
        Assert.Equal(before.Select(p => p - Mathf.CeilToInt(p * 0.15f)), battle.SortedEnemies.Select(e => e.CombatPoints));

        int allies = battle.GetTotalAlliesPoints();
        // With the enemies' turn skipped, the round reaches turn 2 and the allies keep all their
        // points.
        battle.MakeEnemySkipTurn();
        battle.PerformBattleTurnStart();
        Runner.RunFrames(120);
        Assert.Equal(2, battle.BattleTurn);
        Assert.Equal(allies, battle.GetTotalAlliesPoints());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ABattleEndsWhenTheEnemiesFallAndTheFallenLeaveTheSector()
    {
        Game.StartMap();
        CharacterStateInternal hero = Game.People.OrderByDescending(p => p.CurrentHP).First();
        int hp = hero.CurrentHP;
        OngoingBattleState battle = Fight(10, hero);
        // At least twice the enemies' points, so the hero's half alone wipes out the 10 points at
        // the turn start.
        Assert.True(hero.CurrentHP >= 2 * battle.GetTotalEnemyPoints());

        battle.PerformBattleTurnStart();

        Assert.True(battle.HasEnded());
        Assert.Equal(0, battle.GetTotalEnemyPoints());
        Runner.RunFrames(120);
        // The turn counter stays at 1 because no new round starts once the battle has ended.
        Assert.Equal(1, battle.BattleTurn);
        // UpdateHPs writes the result back: the fallen raiders leave the bag, and the hero keeps
        // the HP it started with.
        battle.UpdateHPs();
        Assert.True(battle.InternalState.Enemies.IsEmpty);
        Assert.Equal(hp, hero.CurrentHP);
        Assert.Empty(Game.Errors);
    }

    // walls 10 at most on the placeholder map; one raider of the given strength
    [Theory]
    [InlineData(BattleType.Attack, 10, 6, true, 10)]
    [InlineData(BattleType.Defense, 0, 6, true, 0)]
    [InlineData(BattleType.Defense, 10, 6, false, 4)]
    [InlineData(BattleType.Defense, 5, 6, true, 0)]
    [InlineData(BattleType.Defense, 6, 6, false, 0)]
    public void TheWallsTakeADefenseAssaultFirstAndOnlyABreachStartsTheFight(BattleType type, int walls, int strength, bool triggers, int wallsAfter)
    {
        Game.StartMap();
        HotspotInternal sector = Game.Sector("Sector01");
        sector.CurrentSectorHP = walls;
        var bag = new MonstersBag();
        bag.AddMonster(new RaiderMonster());
        ((MonsterStateInternal)bag.GetAllMonsters().First()).CurrentHP = strength;
        var battle = new BattleStateInternal(bag, Game.People, sector, Game.Sector("Sector02"), type);

        // An Attack ignores the walls: they stay at 10 and the fight starts. In Defense, walls of
        // 10 absorb the raider's 6 and end at 4 with no fight, and walls of 6 absorb exactly 6 and
        // end at 0, also with no fight. Walls of 5 fall to 0 and the 1 left over breaches, and
        // with no walls the fight starts at once.
        Assert.Equal(triggers, battle.DoesBattleTrigger(true));
        Assert.Equal(wallsAfter, sector.CurrentSectorHP);
    }
}
