/*
 * Every sixth turn, while its hotspot is still in the Enemy state, spawns one super-breach monster
 * there and announces it with a report at most once per turn.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06ScriptedSuperBreach : BaseTrigger
{
	const int SpawnEveryXTurns = 6;
	const int GracePeriod = 0;
	const int NumberOfEnemiesToSpawn = 1;
	/// <summary>
	/// Key into GameState data that every instance shares, so several hotspots spawning on one turn
	/// give a single report; it reads -1 until first stored.
	/// </summary>
	const string SB_NOTIFICATION_TOKEN_MAP6 = "SB_SPAWN_NOTIF_TURN_MAP6";
	
	private static int SbNotificationTokenMap6
	{
		get { return (int)GameState.Instance.GetData( SB_NOTIFICATION_TOKEN_MAP6, -1 ); }
		set { GameState.Instance.StoreData( SB_NOTIFICATION_TOKEN_MAP6, value ); }
	}
	
	public override void OnNewTurnStart()
	{
		// With GracePeriod 0 this skips turn 0, which would otherwise pass the modulo test; turns
		// 6, 12 and 18 spawn.
		if( GameState.Instance.CurrentTurn <= GracePeriod )
			return;
		
		if( ( GameState.Instance.CurrentTurn % SpawnEveryXTurns ) == 0 )
		{
			if( GetHotspot().State == HotspotState.Enemy )
			{
				var enemyLogic = new SuperBreachMonsterMap6();
				
				int notificationToken = SbNotificationTokenMap6;
				
				// The stored turn is written before the report, so later spawns this turn skip the
				// report but still spawn.
				if( notificationToken != GameState.Instance.CurrentTurn )
				{
					SbNotificationTokenMap6 = GameState.Instance.CurrentTurn;
					SuperBreachEvent.SuperBreachEventReport( enemyLogic );
				}
				
				var bag = new MonstersBag();
				bag.AddMonster( enemyLogic, NumberOfEnemiesToSpawn );
				
				GetHotspot().SpawnNewEnemies( bag );
			}
		}
	}
}
