/*
 * Spawner base whose hooks do nothing on discovery and return int.MaxValue at upkeep, whatever
 * testOnly is.
 */
using IxveVel.Public;

public abstract class BaseSpawner: IGameplayElementLogic, ISpawner
{
	protected BaseSpawner()
	{
	}


	public virtual void SpawnOnDiscovery( IHotspotState room )
	{
	}


	public virtual int SpawnDuringUpkeepPhase( IHotspotState room, bool testOnly )
	{
		return int.MaxValue;
	}
}
