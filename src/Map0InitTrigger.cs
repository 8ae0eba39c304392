using IxveVel.Public;

using UnityEngine;

// -------------------------------------------------------------------
// This trigger determines the initial condition of the 
//    world on the first map
// -------------------------------------------------------------------
public class Map0InitTrigger : BaseTrigger
{
	/// <summary>
	/// Sets the opening resources at the end of the Init phase: 20 leadership and 500 food. All
	/// other fields are left at the bag's defaults.
	/// </summary>
	public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
	{
		if(phase == TurnPhase.Init) {
			var bag = new IxveVel.Public.ResourcesBag();

			bag.Leadership = 20;
			bag.Food = 500;

			// Set the game state
			IxveVel.Public.GameState.Instance.SetupResources(bag);
		}
	}
}
