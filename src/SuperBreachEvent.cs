/*
 * Spawns a monster in an enemy sector near secured territory and moves such monsters toward
 * secured territory. The constructor picks the spawn hotspot; CanTrigger refuses when none was
 * found, and Trigger scales the monster by a per-map counter before spawning it. The static
 * TryMoveSuperBreachCloser steps an existing monster one sector toward the nearest secured
 * hotspot, at most once per turn.
 */
using System.Collections.Generic;

using IxveVel.InternalGameCode;
using IxveVel.Public;

using SectorsPathfinding = IxveVel.Public.SectorsPathfinding;

public class SuperBreachEvent : BaseDeusExEvent
{
    // We store how many times the Monster has been triggered, to be able to spawn
    // it more powerful on later occasions as the game advances
    private const string TIMES_TRIGGERED_TOKEN = "SB_TIMES_TRIGGERED";
    
    private const string SUPER_BREACH_LAST_MOVE_TURN_TOKEN = "LAST_MOVE_TURN";
    
    /// <summary>
    /// Null when the constructor finds no candidate; it is read by ChosenHotspot, CanTrigger and
    /// Trigger.
    /// </summary>
    private IHotspotState _chosenHotspot;
    
    public SuperBreachEvent()
    {
        List<IHotspotState> possibleHotspots = new List<IHotspotState>();

		SuperBreachMonster monsterLogic = new SuperBreachMonster();
        foreach (var hotspot in FindAllSecuredHotspotsWithAdjacentEnemySectors())
        {
            IHotspotState hotspotSearchResult = null;

			SectorsPathfinding.SearchAdjacentSectorsResult searchResult = SectorsPathfinding.SearchAdjacentSectorsAndPickRandomHotspot(hotspot, monsterLogic.AutoMoveTowardFrontlinesIfLessThanXSectorsAway, SectorsPathfinding.SearchAdjacentSectorsSearchType.FindEnemyHotspotAtMaximumJumps);
            if (searchResult != null)
            {
                // The final element of the returned path is the enemy hotspot the search landed
                // on.
                hotspotSearchResult = searchResult.Path[searchResult.Path.Length - 1];

                // Normally, we want the Super Breach to auto-move only if it is set to X sectors away,
                // but if it's next to a secured territory, it should remain put. We also make sure that
                // the secured territory itself doesn't get picked if located close to another spawning
                // Supebreach Monster (the potential spawning monsters are considered before any other
                // has the opportunity to spawn).
				if (monsterLogic.AutoMoveTowardFrontlinesIfLessThanXSectorsAway > 1)
				{
                    // Second search from the candidate, one jump shorter, for a secured hotspot;
                    // any hit discards the candidate. With the setting at 3, a candidate is kept
                    // only if a 2-jump search from it finds no secured hotspot.
                    SectorsPathfinding.SearchAdjacentSectorsResult otherResult = SectorsPathfinding.SearchAdjacentSectorsAndPickRandomHotspot(hotspotSearchResult, monsterLogic.AutoMoveTowardFrontlinesIfLessThanXSectorsAway - 1, SectorsPathfinding.SearchAdjacentSectorsSearchType.FindSecuredHotspotAtFinalJump);
                    if (otherResult != null)
                    {
                        hotspotSearchResult = null;
                    }
                }
                if (hotspotSearchResult != null)
                {
                    possibleHotspots.Add(hotspotSearchResult);
                }
            }
		}
        if (possibleHotspots.Count > 0)
        {
            // One candidate is picked at random; an empty list leaves _chosenHotspot null, so
            // CanTrigger returns false.
            _chosenHotspot = Rnd.PickRandomElement(possibleHotspots);
		}
    }
    
    private int TimesTriggeredForMap
    {
        get
        {
            // Kept in the current map's data with a default of 0, so the count starts over for
            // each map's data.
            return (int)GameState.Instance.CurrentMapData.GetData(TIMES_TRIGGERED_TOKEN, 0);
        }
        set
        {
            GameState.Instance.CurrentMapData.StoreData(TIMES_TRIGGERED_TOKEN, value);
        }
    }
    
    public override IHotspotState ChosenHotspot
    {
        get { return _chosenHotspot; }
    }

    public static void SuperBreachEventReport(IMonsterLogic monster)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("SuperBreachSpawnText"));
        report.ReportImage = report.ReportImage = monster.NormalImagePath;
        report.IsVeryBadNews = true;
        report.ShowLastOne();
    }

    public override void Trigger()
    {
        DebugUtils.Assert(_chosenHotspot != null, "Should not trigger when _chosenHotspot == null!");

        // The first spawn on a map uses 1, the next 2, and so on; the counter is written back only
        // after the monster is built.
        int nTimes = TimesTriggeredForMap + 1;

        var monsterLogic = new SuperBreachMonster();
        var monster = new MonsterStateInternal(monsterLogic, monsterLogic.CalculateAndStoreCombatPoints(nTimes));
        TimesTriggeredForMap = nTimes;

        SuperBreachEventReport(monsterLogic);
        _chosenHotspot.RemoveFogOfWar();

        var monsters = new MonstersBag();
        monsters.AddMonster(monster);
        _chosenHotspot.SpawnNewEnemies(monsters);
    }
    
    public override bool CanTrigger()
    {
        return _chosenHotspot != null && base.CanTrigger();
    }
    
    public override float RelativeTriggerChance
    {
        get { return 3f; }
    }

    // Ugly/unclean - should really refactor this into the SuperBreachMonster class or something. But I couldn't avoid it.
    public static void TryMoveSuperBreachCloser(IHotspotState hotspot, IMonsterState superBreachMonster)
    {
        // The turn of the monster's last move, kept on the monster itself; -1 when it has never
        // moved.
        int sbMonsterLastMoveTurn = (int)superBreachMonster.GetData(SUPER_BREACH_LAST_MOVE_TURN_TOKEN, -1);
        if (sbMonsterLastMoveTurn == GameState.Instance.CurrentTurn)
        {
            // Can only move once per turn
			return;
		}
        
        // Recorded before searching, so a call that finds no move still uses up this turn's
        // attempt.
        superBreachMonster.StoreData(SUPER_BREACH_LAST_MOVE_TURN_TOKEN, GameManager.Instance.CurrentTurn);
            
        DebugUtils.Assert(hotspot.State == HotspotState.Enemy, "Should not call 'TryMoveSuperBreachCloser' for non-enemy sectors!");
        // Searches outward one jump at a time and stops at the nearest distance where a secured
        // hotspot exists; if none lies within the setting's range, the monster stays.
        for (int i = 1; i <= superBreachMonster.MonsterLogic.AutoMoveTowardFrontlinesIfLessThanXSectorsAway; ++i)
        {
            SectorsPathfinding.SearchAdjacentSectorsResult secSearchResult = SectorsPathfinding.SearchAdjacentSectorsAndPickRandomHotspot(hotspot, i, SectorsPathfinding.SearchAdjacentSectorsSearchType.FindSecuredHotspotAtFinalJump);
            if (secSearchResult != null)
            {
                if (i == 1)
                {
                    DebugUtils.LogInfo("Superbreach already 1 jump away from frontline: not moving.");
                }
                else
                {
                    DebugUtils.Assert(secSearchResult.Path.Length >= 2, "Invalid result.Path.Count!");
                    DebugUtils.LogInfo("Superbreach found a secured territory {0} sectors away", i);
                    // Path[1] is the first step away from the origin, so the monster advances one
                    // sector: with a secured hotspot 3 jumps away, it moves to the next sector on
                    // that path.
                    var destinationHotspot = secSearchResult.Path[1];
                    MoveMonsterFromHotspotToHotspot(hotspot, destinationHotspot, superBreachMonster);
                }
                break;
            }
        }
    }
    
    private static void MoveMonsterFromHotspotToHotspot(
        IHotspotState origin, IHotspotState dest, IMonsterState monster)
    {
        // The monster is removed from the origin before being added to the destination, and each
        // hotspot's tokens are refreshed after its enemy list changes.
        origin.EnemiesInSector.Remove(monster);
        (origin as HotspotInternal).UpdateCharacterTokens();
        
        dest.EnemiesInSector.AddMonster(monster);
        (dest as HotspotInternal).UpdateCharacterTokens();
    }
}
