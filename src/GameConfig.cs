/*
 * Central balancing table for the game, made only of constants, static fields and static methods
 * keyed on map level, difficulty or character level. Several members read the GameState singleton
 * (current map level, difficulty, turn, stored data), so they need a loaded game. The iterator
 * methods read it when they are enumerated rather than when they are called. Item availability
 * flows from GetAllCraftableItems through per-level filters and blueprint flags kept in GameState,
 * and these feed the loot bank built by GetLootableItems. Spawning, events and starting rosters
 * are per-map switch tables, and several of them throw on a map level they do not list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using IxveVel.InternalGameCode;

using IxveVel.Public;

public class GameConfig : IGameLogic, IGameplayElementLogic
{
    #region Game fix luck settings

    public const float PercentChanceToTriggerCatEventPerTurn = 0f;
    public const float ChanceToLootInsteadOfHavingARandomEvent = 33;

    #endregion

    #region Game balancing settings

    public const int AlliesHitPointsHealedPerTurn = 0;
    public const int EnemiesHitPointsHealedPerTurn = 0;

    public const float HitPointsHealedPerMedicPoints = 1;

    public const int FoodConsumedPerPersonPerTurn = 2;
    public const int FoodConsumedPerHitPointHealed = 1;

    public const int MinLeadershipPointsGainedFromBattle = 2;
    public const float LeadershipPointsGainedAfterBattle_PercentOfEnemyPoints = 0.0f;


    public const int TakeBackPointsRemoveAfterBreach = 40;

    public const float EnemyStrengthMultiplierForTakeBackPointsWhenTakingSectors = 0.75f;

    public static readonly bool IsThereAGracePeriodWhenSectorsHave1PtFortification = false;

    public const float DamageRollFactorForMinValue = 0.5f;
    public const float DamageRollFactorForMaxValue = 0.5f;

    /// <summary>
    /// Unlike the constants around it, this is a mutable static field, so any code can switch
    /// splash damage on or off during play and the change applies process-wide.
    /// </summary>
    public static bool SplashDamageOnEnemies = true;

    #endregion

    #region Leveling

    public const int XPGainForGarrisonAction = 0;
    public const int XPGainForFortify = 1;
    public const int XPGainForOrganize = 1;
    public const int XPGainForMedic = 1;

    public const int XPGainForCrafting = 2;

    public const int XPGainForCombat = 3;

    public const int XPGainForBombardment = 4;
    public const int XPGainForMilitia = 4;
    public const int XPGainForOverseer = 4;

    /// <summary>
    /// Nine ascending thresholds; callers index into it, so an index of 9 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly int[] XPNeededPerLevels = new int[] { 30, 60, 90, 130, 170, 220, 290, 370, 460 };

    /// <summary>
    /// Returns 0 for every level; the argument does not affect the result.
    /// </summary>
    public static int TestAlliesArmor(int level)
    {
        return 0;
    }

    public const int LevelAtWhichOverseerIsUnlocked = 2;
    public const int LevelAtWhichCraftingIsUnlocked = 2;
    public const int LevelAtWhichMilitiaIsUnlocked = 3;
    public const int LevelAtWhichBombardmentIsUnlocked = 5;

    /// <summary>
    /// Applies the Combat increase for reaching exactly the given level, not a running total. A
    /// character taken from level 0 to 3 with one call per level gains 6 + 3 + 3 = 12 Combat, and
    /// all ten levels sum to 50. Any level outside 1 to 10 throws, so callers must not pass 0 or
    /// 11.
    /// </summary>
    public static void LevelUpCombatant(int level, ICharacterState character)
    {
        switch (level)
        {
            case 1:
                character.Stats.AddToStat(Stat.Combat, +6);
                break;
            case 2:
                character.Stats.AddToStat(Stat.Combat, +3);
                break;
            case 3:
                character.Stats.AddToStat(Stat.Combat, +3);
                break;
            case 4:
                character.Stats.AddToStat(Stat.Combat, +4);
                break;
            case 5:
                character.Stats.AddToStat(Stat.Combat, +6);
                break;
            case 6:
                character.Stats.AddToStat(Stat.Combat, +4);
                break;
            case 7:
                character.Stats.AddToStat(Stat.Combat, 5);
                break;
            case 8:
                character.Stats.AddToStat(Stat.Combat, 7);
                break;
            case 9:
                character.Stats.AddToStat(Stat.Combat, 5);
                break;
            case 10:
                character.Stats.AddToStat(Stat.Combat, 7);
                break;
            default:
                throw new Exception("Unhandled level!");
        }
    }

    /// <summary>
    /// Same pattern as LevelUpCombatant, but each level splits its gain between Combat and
    /// Mechanics; over levels 1 to 10 the increments sum to 20 Combat and 50 Mechanics.
    /// </summary>
    public static void LevelUpMechanic(int level, ICharacterState character)
    {
        switch (level)
        {
            case 1:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Mechanics, +5);
                break;
            case 2:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Mechanics, +3);
                break;
            case 3:
                character.Stats.AddToStat(Stat.Combat, +0);
                character.Stats.AddToStat(Stat.Mechanics, +3);
                break;
            case 4:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Mechanics, +4);
                break;
            case 5:
                character.Stats.AddToStat(Stat.Combat, +0);
                character.Stats.AddToStat(Stat.Mechanics, +3);
                break;
            case 6:
                character.Stats.AddToStat(Stat.Combat, +4);
                character.Stats.AddToStat(Stat.Mechanics, +6);
                break;
            case 7:
                character.Stats.AddToStat(Stat.Combat, +1);
                character.Stats.AddToStat(Stat.Mechanics, +7);
                break;
            case 8:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Mechanics, +7);
                break;
            case 9:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Mechanics, +4);
                break;
            case 10:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Mechanics, +8);
                break;
            default:
                throw new Exception("Unhandled level!");
        }
    }

    /// <summary>
    /// Uses the same increments as LevelUpMechanic, applied to Medicine instead of Mechanics, so
    /// the ten-level totals are again 20 Combat and 50 Medicine.
    /// </summary>
    public static void LevelUpAcademic(int level, ICharacterState character)
    {
        switch (level)
        {
            case 1:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Medicine, +5);
                break;
            case 2:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Medicine, +3);
                break;
            case 3:
                character.Stats.AddToStat(Stat.Combat, +0);
                character.Stats.AddToStat(Stat.Medicine, +3);
                break;
            case 4:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Medicine, +4);
                break;
            case 5:
                character.Stats.AddToStat(Stat.Combat, +0);
                character.Stats.AddToStat(Stat.Medicine, +3);
                break;
            case 6:
                character.Stats.AddToStat(Stat.Combat, +4);
                character.Stats.AddToStat(Stat.Medicine, +6);
                break;
            case 7:
                character.Stats.AddToStat(Stat.Combat, +1);
                character.Stats.AddToStat(Stat.Medicine, +7);
                break;
            case 8:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Medicine, +7);
                break;
            case 9:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Medicine, +4);
                break;
            case 10:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Medicine, +8);
                break;
            default:
                throw new Exception("Unhandled level!");
        }
    }

    /// <summary>
    /// At levels 5 and 6 Combat rises by +2 and +2, where the Mechanic and Academic tables give +0
    /// and +4. The ten-level totals still match theirs: 20 Combat and 50 Leadership.
    /// </summary>
    public static void LevelUpLeader(int level, ICharacterState character)
    {
        switch (level)
        {
            case 1:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Leadership, +5);
                break;
            case 2:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Leadership, +3);
                break;
            case 3:
                character.Stats.AddToStat(Stat.Combat, +0);
                character.Stats.AddToStat(Stat.Leadership, +3);
                break;
            case 4:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Leadership, +4);
                break;
            case 5:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Leadership, +3);
                break;
            case 6:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Leadership, +6);
                break;
            case 7:
                character.Stats.AddToStat(Stat.Combat, +1);
                character.Stats.AddToStat(Stat.Leadership, +7);
                break;
            case 8:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Leadership, +7);
                break;
            case 9:
                character.Stats.AddToStat(Stat.Combat, +2);
                character.Stats.AddToStat(Stat.Leadership, +4);
                break;
            case 10:
                character.Stats.AddToStat(Stat.Combat, +3);
                character.Stats.AddToStat(Stat.Leadership, +8);
                break;
            default:
                throw new Exception("Unhandled level!");
        }
    }

    #endregion

    #region Limits

    public const int MinimumCharacterStatValue = 0;
    public const int MaximumCharacterStatValue = 100;

    #endregion

    #region Features enabling/disabling

    public const int DeusExEvents_NumberOfTurnsBetweenThem = 5;
    public const int DeusExEvents_Randomization = 0;

    /// <summary>
    /// Gives the maximum character level allowed on each map, rising from 1 on the tutorial to 10
    /// from Level07 on; 10 is also the highest level the LevelUp methods accept. An unlisted level
    /// throws with the level in the message.
    /// </summary>
    public static int GetLevelCapForMap(MapLevels mapLevel)
    {
        switch (mapLevel)
        {
            case MapLevels.Level00_Tutorial: return 1;
            case MapLevels.Level01: return 2;
            case MapLevels.Level02: return 4;
            case MapLevels.Level03: return 6;
            case MapLevels.Level04: return 7;
            case MapLevels.Level05: return 8;
            case MapLevels.Level06: return 9;
            case MapLevels.Level07: return 10;
            case MapLevels.Level08: return 10;
            default: throw new Exception(string.Format("Unhandled level: {0}", mapLevel));
        }
    }

    #endregion

    #region Cats

    /// <summary>
    /// Iterator: each enumeration creates five new cat event instances, so callers that enumerate
    /// twice get distinct objects.
    /// </summary>
    public static IEnumerable<BaseCatEvent> GetCatItemEvents()
    {
        yield return new BurritoFollowMe();
        yield return new BurritoPetTime();
        yield return new BurritoServantOfMine();
        yield return new BurritoStaringCat();
        yield return new BurritoTrashTime();
    }

    #endregion

    #region Events

    /// <summary>
    /// Because this is an iterator, CurrentMapLevel is read when enumeration starts, not when the
    /// method is called. Maps share pools of ten events (Level01/02, Level03/04, Level06/07;
    /// Level05 has its own). The tutorial and any level not listed, Level08 included, give an empty
    /// sequence.
    /// </summary>
    public static IEnumerable<IRandomEvent> GetExplorationEvents()
    {
        switch (GameState.Instance.CurrentMapLevel)
        {
            case MapLevels.Level00_Tutorial:
                // No events to explore
                break;
            case MapLevels.Level01:
            case MapLevels.Level02:
                yield return new ExplorationWard();
                yield return new ExplorationCollapse();
                yield return new ExplorationCellar();
                yield return new ExplorationWell();
                yield return new ExplorationFortress();
                yield return new ExplorationScarred();
                yield return new ExplorationLoner();
                yield return new ExplorationTrash();
                yield return new ExplorationShelter();
                yield return new ExplorationHero();
                break;
            case MapLevels.Level03:
            case MapLevels.Level04:
                yield return new ExplorationMedic();
                yield return new ExplorationInjured();
                yield return new ExplorationSoup();
                yield return new ExplorationFamished();
                yield return new ExplorationSappers();
                yield return new ExplorationMyopic();
                yield return new ExplorationTraitor();
                yield return new ExplorationMerchant();
                yield return new ExplorationShrine();
                yield return new ExplorationOutlaw();
                break;
            case MapLevels.Level05:
                yield return new ExplorationPause();
                yield return new ExplorationSwarm();
                yield return new ExplorationRations();
                yield return new ExplorationChief();
                yield return new ExplorationLandmines();
                yield return new ExplorationLibrary();
                yield return new ExplorationPacifist();
                yield return new ExplorationField();
                yield return new ExplorationOpening();
                yield return new ExplorationRefugee();
                break;
            case MapLevels.Level06:
            case MapLevels.Level07:
                yield return new ExplorationPainkiller();
                yield return new ExplorationBug();
                yield return new ExplorationPreservatives();
                yield return new ExplorationWeevil();
                yield return new ExplorationRubbles();
                yield return new ExplorationBreakthrough();
                yield return new ExplorationMob();
                yield return new ExplorationAmbush();
                yield return new ExplorationBlaze();
                yield return new ExplorationClassmate();
                break;
        }
    }

    /// <summary>
    /// Yields one SuperBreachEvent unless the current map is one of the four listed below, in which
    /// case the sequence is empty; Level02, 04, 05, 07 and 08 therefore get it. The level is read
    /// lazily, at enumeration time.
    /// </summary>
    public static IEnumerable<IDeusExEvent> GetDeusExEvents()
    {
        bool disableAllDeusEx = false;
        switch (GameState.Instance.CurrentMapLevel)
        {
            case MapLevels.Level00_Tutorial:
            case MapLevels.Level01:
            case MapLevels.Level03:
            case MapLevels.Level06:
                disableAllDeusEx = true;
                break;
        }

        if (!disableAllDeusEx)
        {
            yield return new SuperBreachEvent();
        }
    }

    /// <summary>
    /// Four blueprint-granting loot events, created anew on each enumeration.
    /// </summary>
    public static IEnumerable<BaseLootEvent> GetBlueprintEvents()
    {
        yield return new ItemEventTheResearcher();
        yield return new ItemEventTheSage();
        yield return new ItemEventTheStrongbox();
        yield return new ItemEventTheShrine();
    }

    /// <summary>
    /// The two other loot events, also created anew on each enumeration.
    /// </summary>
    public static IEnumerable<BaseLootEvent> GetLootEvents()
    {
        yield return new ItemEventTheDonation();
        yield return new ItemEventTheRuin();
    }

    #endregion

    /// <summary>
    /// Target size of the list GetLootableItems builds; it caps only the items pulled from lower
    /// levels, not those added from the current level.
    /// </summary>
    public const int NumberOfItemsInTheLootBank = 8;

    /// <summary>
    /// static readonly fixes the reference only; the list's contents can still be changed by any
    /// caller.
    /// </summary>
    public static readonly List<MapLevels> MapsThatHaveNoBlueprints = new List<MapLevels>()
    {
        MapLevels.Level00_Tutorial,
        MapLevels.Level01,
        MapLevels.Level03,
    };

    /// <summary>
    /// Creates one new instance of every instantiable IItemLogic type found through ConfigTypes and
    /// yields only those whose CanBeCrafted is true. It is lazy and instantiates again on every
    /// enumeration, so each caller below works on its own fresh objects.
    /// </summary>
    static private IEnumerable<IItemLogic> GetAllCraftableItems()
    {
        foreach (Type itemType in IxveVel.Public.ConfigTypes.GetAllInstantiableTypesImplementing(typeof(IItemLogic)))
        {
            IItemLogic item = IxveVel.Public.ConfigTypes.InstantiateItemLogic(itemType);
            if (item.CanBeCrafted)
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Builds the loot bank. Every craftable item of the current level is added first. Lower levels
    /// are then drained one at a time, picking random items without repeats, until the list holds
    /// NumberOfItemsInTheLootBank items or no level remains. Example: with 5 items on Level03 and 4
    /// on Level02, all 5 are taken, then 3 random Level02 items make 8 and the loop stops. If the
    /// current level alone has 9, all 9 are kept.
    /// </summary>
    public static List<IItemLogic> GetLootableItems(MapLevels currentLevel)
    {
        List<IItemLogic> lootableItems = new List<IItemLogic>();

        // Add the ones from same level
        lootableItems.AddRange(GetAllCraftableItemsForMapLevel(currentLevel));

        // The int cast stops the loop once the enum's underlying value reaches 0, so the level
        // with value 0 is the last one examined. Decrementing steps one map back, and since the
        // parameter is a value type, only the local copy changes.
        while ((int)currentLevel > 0 && lootableItems.Count < NumberOfItemsInTheLootBank)
        {
            currentLevel--; // Go back one level

            List<IItemLogic> itemsFromLowerMapLevel = GetAllCraftableItemsForMapLevel(currentLevel);
            while (itemsFromLowerMapLevel.Count > 0 && lootableItems.Count < NumberOfItemsInTheLootBank)
            {
                // Removing the picked item from the temporary list prevents the same instance from
                // being chosen twice and guarantees the inner loop ends.
                IItemLogic item = Rnd.PickRandomElement(itemsFromLowerMapLevel);
                itemsFromLowerMapLevel.Remove(item);
                lootableItems.Add(item);
            }
        }

        return lootableItems;
    }

    /// <summary>
    /// Items whose blueprint level is below the given one are always included; items of the same
    /// level count only once their blueprint is found; items of later levels never do. The &lt;
    /// comparison uses the enum's numeric values.
    /// </summary>
    public static List<IItemLogic> GetAlreadyCraftableItemsForMapLevel(MapLevels level)
    {
        List<IItemLogic> items = new List<IItemLogic>();

        foreach (IItemLogic item in GetAllCraftableItems())
        {
            // && short-circuits, so the GameState lookup in HasFoundBlueprint runs only for items
            // of the same level.
            bool ignoreMapLevelComparison = (item.MapLevelWhereBlueprintIsFound == level && HasFoundBlueprint(item));
            if (item.MapLevelWhereBlueprintIsFound < level || ignoreMapLevelComparison)
            {
                items.Add(item);
            }
        }

        return items;
    }

    /// <summary>
    /// Same-level filter with no blueprint check; GetLootableItems uses it, so loot can include
    /// items whose blueprint is not yet found.
    /// </summary>
    static private List<IItemLogic> GetAllCraftableItemsForMapLevel(MapLevels level)
    {
        List<IItemLogic> items = new List<IItemLogic>();

        foreach (IItemLogic item in GetAllCraftableItems())
        {
            if (item.MapLevelWhereBlueprintIsFound == level)
            {
                items.Add(item);
            }
        }

        return items;
    }

    /// <summary>
    /// Complement of the same-level part of GetAlreadyCraftableItemsForMapLevel: same-level items
    /// whose blueprint flag is absent. Items from other levels are never returned.
    /// </summary>
    public static List<IItemLogic> GetNotYetCraftableItemsForMapLevel(MapLevels level)
    {
        List<IItemLogic> items = new List<IItemLogic>();

        foreach (IItemLogic item in GetAllCraftableItems())
        {
            if (item.MapLevelWhereBlueprintIsFound == level && HasFoundBlueprint(item) == false)
            {
                items.Add(item);
            }
        }

        return items;
    }
    /// <summary>
    /// Key format for blueprint flags in GameState's data store; the item's runtime type name fills
    /// the placeholder, so an item class named Foo gives the key BLUEPRINT_Foo.
    /// </summary>
    private const string ITEM_BLUEPRINT_TOKEN = "BLUEPRINT_{0}";
    static private string GetBlueprintTokenForItem(IItemLogic item)
    {
        return string.Format(ITEM_BLUEPRINT_TOKEN, item.GetType().Name);
    }

    /// <summary>
    /// Stores true under the item's key; since the key comes from the type name, every instance of
    /// that item class counts as found afterwards.
    /// </summary>
    public static void FindBlueprint(IItemLogic item)
    {
        GameState.Instance.StoreData(GetBlueprintTokenForItem(item), true);
    }

    /// <summary>
    /// Tests only whether the key exists, not its stored value, so anything stored under the key
    /// counts as found.
    /// </summary>
    public static bool HasFoundBlueprint(IItemLogic item)
    {
        return GameState.Instance.HasData(GetBlueprintTokenForItem(item));
    }

    #region Resources & costs

    /// <summary>
    /// The two modes selectable through SpawnCountersSynchronization below.
    /// </summary>
    public enum SpawnCountersSynchronizationType
    {
        Global,
        SectorPerSector,
    }

    /// <summary>
    /// Picks a base cost per map level, growing from 5 on the tutorial and Level01 to 100 on
    /// Level08. Normal returns that value unchanged; Hard multiplies it by 1.20 and rounds up to a
    /// whole number with Mathf.CeilToInt. Example: Level03 on Normal gives 15. Both the level and
    /// the difficulty are read from GameState on every access, and an unlisted value of either
    /// throws.
    /// </summary>
    public static int LeadershipPointsNeededToGainAResourcePoint
    {
        get
        {
            int standardValue;
            switch (GameState.Instance.CurrentMapLevel)
            {
                case MapLevels.Level00_Tutorial:
                case MapLevels.Level01:
                    standardValue = 5;
                    break;
                case MapLevels.Level02:
                    standardValue = 10;
                    break;
                case MapLevels.Level03:
                    standardValue = 15;
                    break;
                case MapLevels.Level04:
                    standardValue = 20;
                    break;
                case MapLevels.Level05:
                    standardValue = 30;
                    break;
                case MapLevels.Level06:
                    standardValue = 40;
                    break;
                case MapLevels.Level07:
                    standardValue = 50;
                    break;
                case MapLevels.Level08:
                    standardValue = 100;
                    break;
                default:
                    throw new Exception("Unhandled MapLevel!");
            }
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return standardValue;
                case DifficultyLevels.Hard:
                    return Mathf.CeilToInt(standardValue * 1.20f);
                default:
                    throw new Exception("Unhandled difficulty level!");
            }

        }
    }

    /// <summary>
    /// Holds the same value (2) as FoodConsumedPerPersonPerTurn, but the two are separate
    /// constants, so changing one does not change the other.
    /// </summary>
    public const int FoodConsumedPerTurn = 2;

    public const int BaseKitchenFood = 3;
    public const int BaseGreenHouseFood = 1;

    public const int OverseerFixedCostInScraps = 20;
    public const float OverseerNumberOfFortificationPointsToAddPerAcademicPoint = 2;

    public const int BombardmentScrapsCostPerSector = 15;

    public const int MilitiaFixedLeadershipCost = 20;
    public const float MilitiaHPRemovedPerCharacterLeadershipPoint = 0.5f;

    /// <summary>
    /// These three are mutable statics rather than constants, so they can be changed at runtime and
    /// are read where they are used instead of being inlined at compile time.
    /// </summary>
    public static bool DoResourcesUnlockInOneShot = true;
    public static bool DoAllSectorsHaveTheSameResourcesCost = false;
    public static int NumberOfWallHPPerMechanicPoint = 1;
    #endregion

    #region Scaling

    /// <summary>
    /// Selects the Global mode of the two; being static readonly, it is fixed once the type is
    /// initialized.
    /// </summary>
    public static readonly SpawnCountersSynchronizationType SpawnCountersSynchronization = SpawnCountersSynchronizationType.Global;

    /// <summary>
    /// Builds the starting monster bag for a corridor from its linked sector's component. The three
    /// fixed monster counts go in first, then each OriginalSpawn entry, whose type is resolved by
    /// name. The hotspot must be a HotspotInternal; any other IHotspotState makes the cast throw
    /// InvalidCastException, and that exception is not caught here.
    /// </summary>
    public static MonstersBag GetOriginalSpawnInCorridor(IHotspotState hotspot)
    {
        MonstersBag spawn = new MonstersBag();

        spawn.AddMonster(new SwarmMonster(), ((HotspotInternal)hotspot).LinkedSector.SectorComponent.OriginalSpawnNumberOfSwarms);
        spawn.AddMonster(new FrenzySwarmMonster(), ((HotspotInternal)hotspot).LinkedSector.SectorComponent.SpawnFrenzySwarms);
        spawn.AddMonster(new JeanClaudeVanSwarmMonster(), ((HotspotInternal)hotspot).LinkedSector.SectorComponent.SpawnSuperSwarm);

        foreach (EnemySpawnInfo spawnInfo in ((HotspotInternal)hotspot).LinkedSector.SectorComponent.OriginalSpawn)
        {
            // Any exception while resolving, instantiating, casting or adding an entry is caught;
            // the entry is logged with the sector's object name and skipped, and the remaining
            // entries are still added.
            try
            {
                // Type.GetType with a name that is not assembly-qualified looks only in the
                // calling assembly and the core library, so TypeName must match the full type name
                // there.
                spawn.AddMonster((IMonsterLogic)ConfigTypes.Instantiate(Type.GetType(spawnInfo.TypeName)), spawnInfo.Amount);
            }
            catch
            {
                DebugUtils.LogError("Could not instantiate {0} enemies of type '{1}' in sector '{2}'", spawnInfo.Amount, spawnInfo.TypeName, ((HotspotInternal)hotspot).gameObject.name);
            }
        }

        return spawn;
    }

    /// <summary>
    /// Spawn interval in turns per difficulty; both listed difficulties give 9, and any other
    /// throws.
    /// </summary>
    static private int GetSpawnEveryXTurns()
    {
        switch (GameState.Instance.DifficultyLevel)
        {
            case DifficultyLevels.Normal:
                return 9;
            case DifficultyLevels.Hard:
                return 9;
            default:
                throw new Exception("Unhandled difficulty level!");
        }
    }

    /// <summary>
    /// Returns 0 for maps whose enum value is below Level01, and otherwise 1/9, about 0.111 per
    /// turn; the hotspot argument does not affect the value.
    /// </summary>
    public static float GetDynamicSpawnRateInCorridor(IHotspotState hotspot)
    {
        if (GameState.Instance.CurrentMapLevel < MapLevels.Level01)
            return 0;

        return 1f / GetSpawnEveryXTurns();
    }

    /// <summary>
    /// Returns an empty bag up to and including turn 9, then a fixed per-map group from turn 10 on.
    /// That group is one swarm on Level01 to Level03, two on Level04, one raider on Level05 to
    /// Level07 and one frenzy swarm on Level08, and the tutorial gets nothing. Past the threshold
    /// the result does not vary by hotspot or by turn.
    /// </summary>
    public static MonstersBag GetDynamicSpawnForCorridor(IHotspotState hotspot)
    {
        MonstersBag spawn = new MonstersBag();

        int spawnEveryXTurns = GetSpawnEveryXTurns();

        int turn = GameState.Instance.CurrentTurn;
        // Uses <=, so with an interval of 9 the first non-empty result comes on turn 10.
        if (turn <= spawnEveryXTurns)
            return spawn;

        switch (GameState.Instance.CurrentMapLevel)
        {
            case MapLevels.Level00_Tutorial:
                break;

            case MapLevels.Level01:
                spawn.AddMonster(new SwarmMonster(), 1);
                break;
            case MapLevels.Level02:
                spawn.AddMonster(new SwarmMonster(), 1);
                break;
            case MapLevels.Level03:
                spawn.AddMonster(new SwarmMonster(), 1);
                break;
            case MapLevels.Level04:
                spawn.AddMonster(new SwarmMonster(), 2);
                break;
            case MapLevels.Level05:
                spawn.AddMonster(new RaiderMonster(), 1);
                break;
            case MapLevels.Level06:
                spawn.AddMonster(new RaiderMonster(), 1);
                break;
            case MapLevels.Level07:
                spawn.AddMonster(new RaiderMonster(), 1);
                break;
            case MapLevels.Level08:
                spawn.AddMonster(new FrenzySwarmMonster(), 1);
                break;

            default:
                throw new System.Exception(
                    string.Format("No spawning defined for map level: {0}", GameState.Instance.CurrentMapLevel));
        }


        return spawn;
    }
    #endregion

    #region Per-map balancing
    /// <summary>
    /// Returns a new condition object on each call, listing the special characters that start on
    /// the map, the number of generic characters to add and the level they all start at. Level01,
    /// Level02 and Level07 list five specials, the others three. Generic counts rise from 0 to 7 (5
    /// on Level07), and the target level rises from 1 to 9.
    /// </summary>
    public static MapStartingCondition GetStartingCharactersForMap(MapLevels Level)
    {
        MapStartingCondition mapCondition = new MapStartingCondition();

        switch (Level)
        {
            case MapLevels.Level00_Tutorial:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 0;
                mapCondition.TargetLevelOfSpecialCharacters = 1;
                break;
            case MapLevels.Level01:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.SpecialCharactersList.Add(new MereganCharacter());
                mapCondition.SpecialCharactersList.Add(new UrielCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 0;
                mapCondition.TargetLevelOfSpecialCharacters = 1;
                break;
            case MapLevels.Level02:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.SpecialCharactersList.Add(new MereganCharacter());
                mapCondition.SpecialCharactersList.Add(new UrielCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 2;
                mapCondition.TargetLevelOfSpecialCharacters = 2;
                break;
            case MapLevels.Level03:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 3;
                mapCondition.TargetLevelOfSpecialCharacters = 4;
                break;
            case MapLevels.Level04:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 4;
                mapCondition.TargetLevelOfSpecialCharacters = 5;
                break;
            case MapLevels.Level05:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 5;
                mapCondition.TargetLevelOfSpecialCharacters = 7;
                break;
            case MapLevels.Level06:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 6;
                mapCondition.TargetLevelOfSpecialCharacters = 8;
                break;
            case MapLevels.Level07:
                mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.SpecialCharactersList.Add(new MereganCharacter());
                mapCondition.SpecialCharactersList.Add(new UrielCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 5;
                mapCondition.TargetLevelOfSpecialCharacters = 9;
                break;
            case MapLevels.Level08:
                    mapCondition.SpecialCharactersList.Add(new LeoricCharacter());
                mapCondition.SpecialCharactersList.Add(new CecaeliaCharacter());
                mapCondition.SpecialCharactersList.Add(new MicahCharacter());
                mapCondition.NumberOfTransferedGenericCharacters = 7;
                mapCondition.TargetLevelOfSpecialCharacters = 9;
                break;
            default:
                throw new System.Exception("Unhandled MapLevel!");
        }
        return mapCondition;
    }

    /// <summary>
    /// Adds every special character first, then the requested number of generic ones, all at the
    /// condition's TargetLevelOfSpecialCharacters, so generic characters share the specials' level.
    /// </summary>
    public static void GenerateCharactersOnNewGame(MapStartingCondition mapStartingCharacters)
    {
        foreach (SpecialCharacter character in mapStartingCharacters.SpecialCharactersList)
        {
            GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(character), null, mapStartingCharacters.TargetLevelOfSpecialCharacters);
        }
        for (int i = 0; i < mapStartingCharacters.NumberOfTransferedGenericCharacters; i++)
        {
            // Unity's int Random.Range excludes its maximum, so this draws 1 to 4, one value per
            // archetype, each equally likely; with these bounds the default branch cannot be
            // reached.
            int characterType = UnityEngine.Random.Range(1, 5);
            switch (characterType)
            {
                case 1:
                    GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Combatant)), null, mapStartingCharacters.TargetLevelOfSpecialCharacters);
                    break;
                case 2:
                    GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Leader)), null, mapStartingCharacters.TargetLevelOfSpecialCharacters);
                    break;
                case 3:
                    GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Mechanic)), null, mapStartingCharacters.TargetLevelOfSpecialCharacters);
                    break;
                case 4:
                    GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Medic)), null, mapStartingCharacters.TargetLevelOfSpecialCharacters);
                    break;
                default:
                    throw new System.Exception("Unhandled Exception");
            }
        }
    }

    /// <summary>
    /// Re-adds characters carried over from the previous map without a level argument, then sets
    /// each one's HP to its Combat stat, so damage taken on the previous map does not carry over.
    /// </summary>
    public static void TransferCharactersOnNextMap(List<CharacterStateInternal> CharacterList)
    {
        foreach (CharacterStateInternal character in CharacterList)
        {
            GameState.Instance.AddPerson(character, null);
            character.CurrentHP = character.Stats.Combat;
        }
    }

    #endregion
}
