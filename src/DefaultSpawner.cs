/*
 * Spawns enemies in enemy-held sectors, once on discovery and then during upkeep on a schedule
 * from GameConfig rates. The schedule uses either a counter kept in each sector's data or a cycle
 * over the global turn number.
 */
using UnityEngine;
using IxveVel.Public;

public class DefaultSpawner : BaseSpawner {

    private const string DEFAULT_SPAWN_COUNTER_TOKEN = "DEFAULT_SPAWN_COUNTER";

    public override void SpawnOnDiscovery(IHotspotState room)
    {
        if (room.State == HotspotState.Enemy)
        {
            MonstersBag bag = GameConfig.GetOriginalSpawnInCorridor(room);
            room.SpawnNewEnemies(bag);
        }
    }

    /// <summary>
    /// Returns the turns until the next spawn: 0 spawns now, and int.MaxValue means the rate is not
    /// positive. With testOnly it only predicts, storing and spawning nothing.
    /// </summary>
    public override int SpawnDuringUpkeepPhase(IHotspotState room, bool testOnly)
    {
        int turns_left_until_spawn = int.MaxValue;
        DebugUtils.Assert(room.State == HotspotState.Enemy, "should not call 'SpawnDuringUpkeepPhase' in a non-enemy sector!");
        float spawn_chance_per_turn = GameConfig.GetDynamicSpawnRateInCorridor(room);
        if (spawn_chance_per_turn > 0)
        {
            // Example: rate 0.3 and stored 0.5 give 0.8, which is stored. The loop adds 0.3 once
            // to reach 1.1, so one turn is left. Reaching 1 resets the stored counter to 0.
            if (GameConfig.SpawnCountersSynchronization == GameConfig.SpawnCountersSynchronizationType.SectorPerSector)
            {
                turns_left_until_spawn = 0;
                float data_counter = (float) room.GetData(DEFAULT_SPAWN_COUNTER_TOKEN, 0f);
                data_counter += spawn_chance_per_turn;
                if (!testOnly)
                    room.StoreData(DEFAULT_SPAWN_COUNTER_TOKEN, data_counter >= 1 ? 0 : data_counter);
                while (data_counter < 1f)
                {
                    data_counter += spawn_chance_per_turn;
                    turns_left_until_spawn++;
                }
            }
            else
            {
                // Example: rate 0.3 gives a cycle of ceil(3.33) = 4. On turn 10, 10 % 4 = 2, so 2
                // turns are left, and every sector with that rate spawns on multiples of 4.
                int spawn_in_that_many_turns = Mathf.CeilToInt(1 / spawn_chance_per_turn);
                int now_modded = GameState.Instance.CurrentTurn % spawn_in_that_many_turns;
                turns_left_until_spawn = now_modded == 0 ? 0 : spawn_in_that_many_turns - now_modded;
            }
        }
        if (turns_left_until_spawn == 0 && !testOnly)
        {
            MonstersBag bag2 = GameConfig.GetDynamicSpawnForCorridor(room);
            room.SpawnNewEnemies(bag2, true);
        }
        return turns_left_until_spawn;
    }

}
