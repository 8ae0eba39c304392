/*
 * At the end of the Init turn phase, sets the starting Leadership, Food and Scraps to 150 each.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06InitTrigger : BaseTrigger
{
	public override void OnTurnPhaseEnd( int turn, TurnPhase phase )
	{
		if( phase == TurnPhase.Init )
		{
			var bag = new IxveVel.Public.ResourcesBag() { Leadership = 150, Food = 150, Scraps = 150 };
			GameState.Instance.SetupResources( bag );
		}		
	}
}
