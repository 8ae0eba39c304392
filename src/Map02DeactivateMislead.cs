/*
 * The first time its hotspot becomes Secured, stores true under FortressHasBeenDiscovered in
 * GameState and logs an info line.
 */
using IxveVel.Public;

public class Map02DeactivateMislead : BaseTrigger
{

    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;
        GameState.Instance.StoreData("FortressHasBeenDiscovered", true);
        DebugUtils.LogInfo("Fortress has been destroyed, script is happening");
    }

}
