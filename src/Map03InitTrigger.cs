/*
 * At the end of the Init turn phase, sets the starting resources to 250 food and 50 scraps; every
 * other phase is ignored.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03InitTrigger : BaseTrigger
{
	public Map03InitTrigger() { }
	public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
	{
		if (phase == TurnPhase.Init)
		{
			var initialResources = new IxveVel.Public.ResourcesBag { Food = 250, Scraps = 50 }; 
			GameState.Instance.SetupResources(initialResources);
		}
	}
}
