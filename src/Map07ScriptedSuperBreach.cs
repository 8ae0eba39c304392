/*
 * Counts Map07's goal hotspots, tracks in keyed game data how many have been taken, and records
 * the turn on which that count reached the total. Once a turn is recorded, each new turn start
 * makes this trigger's hotspot enemy territory if it is not already. Otherwise it adds one
 * super-breach monster every four turns, counted from the recorded turn. A report is raised at
 * most once per turn, keyed on a stored turn number.
 */
using IxveVel.Public;

public class Map07ScriptedSuperBreach : BaseTrigger
{
    private const int SpawnEveryXTurns = 4;
    private const int NumberOfEnemiesToSpawn = 1;
    public const string ALL_GOALS_REACHED_FOR_MAP7 = "TURN_WHERE_ALL_GOALS_REACHED_MAP7";

    private const string NUMBER_OF_GOALS_TAKEN_MAP7 = "NUMBER_GOALS_TAKEN_MAP7";
    private const string SB_NOTIFICATION_TOKEN_MAP7 = "SB_SPAWN_NOTIF_TURN_MAP7";

    public static int GetNumberOfGoalsOnMap7()
    {
        int numberOfGoals = 0;
        // Counts the hotspots that carry a Map07TakeGoal trigger. The count is recomputed on every
        // call, including each set of NumberOfGoalsTakenMap7.
        GameState.Instance.VisitAllHotspots(h =>
            {
                if (h.GetTriggerForType(typeof(Map07TakeGoal)) != null)
                {
                    numberOfGoals++;
                }
            }, true);
        DebugUtils.LogInfo("Map07: Calculated # of goals for map: {0}", numberOfGoals);
        return numberOfGoals;
    }

    public static int NumberOfGoalsTakenMap7
    {
        get
        {
            return (int)GameState.Instance.GetData(NUMBER_OF_GOALS_TAKEN_MAP7, 0);
        }
        set
        {
            GameState.Instance.StoreData(NUMBER_OF_GOALS_TAKEN_MAP7, value);
            DebugUtils.Assert(value >= 0, "Should never go under 0!");
            // With zero goal hotspots any stored value passes this test. Every later set at or
            // above the total overwrites the recorded turn with the current one.
            if (value >= GetNumberOfGoalsOnMap7())
            {
                TurnWhereAllGoalsReached = GameState.Instance.CurrentTurn;
            }
        }
    }

    public static int TurnWhereAllGoalsReached
    {
        get
        {
            // -1 is the default before any turn is recorded; OnNewTurnStart treats any value at or
            // below zero as not started.
            return (int)GameState.Instance.GetData(ALL_GOALS_REACHED_FOR_MAP7, -1);
        }
        private set
        {
            DebugUtils.Assert(value > 0, "Should not call 'TurnWhereAllGoalsReached' with value <= 0!");
            DebugUtils.LogInfo("Map07: TurnWhereAllGoalsReached={0}", value);
            GameState.Instance.StoreData(ALL_GOALS_REACHED_FOR_MAP7, value);
        }
    }

    private static int SbNotificationTokenMap7
    {
        get
        {
            // Holds the turn on which the last super-breach report was raised, or -1 when none has
            // been.
            return (int)GameState.Instance.GetData(SB_NOTIFICATION_TOKEN_MAP7, -1);
        }
        set
        {
            GameState.Instance.StoreData(SB_NOTIFICATION_TOKEN_MAP7, value);
        }
    }

    public override void OnNewTurnStart()
    {
        if (TurnWhereAllGoalsReached <= 0)
        // Not started yet.
            return;

        bool conquerSC = false;
        // Example: all goals are reached on turn 10 and the hotspot is already enemy territory.
        // Monsters spawn on turns 10, 14 and 18; on turn 11, (11-10)%4 is 1, so nothing happens.
        // In any other state the hotspot becomes enemy territory with a new MonstersBag, and a
        // monster spawns that same turn.
        if (GetHotspot().State != HotspotState.Enemy)
        {
            conquerSC = true;
            GetHotspot().SetAsEnemyTerritory(new MonstersBag());
        }
        else if ((GameState.Instance.CurrentTurn - TurnWhereAllGoalsReached) % SpawnEveryXTurns == 0) // Ever x turns
        {
            conquerSC = true;
        }

        if (conquerSC)
        {
            SuperBreachMonsterMap3 superBreachMonsterPrefab = new SuperBreachMonsterMap3();
            // Comparing with the current turn means repeated spawns within one turn give only one
            // report.
            if (SbNotificationTokenMap7 != GameState.Instance.CurrentTurn)
            {
                SbNotificationTokenMap7 = GameState.Instance.CurrentTurn;
                SuperBreachEvent.SuperBreachEventReport(superBreachMonsterPrefab);
            }
            MonstersBag enemiesToSpawn = new MonstersBag();
            enemiesToSpawn.AddMonster(superBreachMonsterPrefab, NumberOfEnemiesToSpawn); // We can only ever spawn one of the monsters.
            GetHotspot().SpawnNewEnemies(enemiesToSpawn); // Append the superbreach monster.
        }
    }
}
