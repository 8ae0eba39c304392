/*
 * At the end of the Init phase, sets the starting resources according to the difficulty level.
 */
using System;
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map2InitTrigger : BaseTrigger
{
	public Map2InitTrigger() { }
	public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
	{
		// The bonus only affects Hard, which gets Leadership 20, Food 95 and Scraps 50. Normal
		// gets Food 80 and Scraps 70 with no bonus.
		int bonus = 20;
		if (phase == TurnPhase.Init)
		{
			ResourcesBag initialResources;
			switch (GameState.Instance.DifficultyLevel)
			{
				case DifficultyLevels.Normal:
					initialResources = new IxveVel.Public.ResourcesBag { Food = 80, Scraps = 70 };
					break;

				case DifficultyLevels.Hard:
					initialResources = new IxveVel.Public.ResourcesBag { Leadership = 0 + bonus, Food = 75 + bonus, Scraps = 30 + bonus };
					break;

				// Any other difficulty throws before SetupResources runs, so no resources are set.
				default:
					throw new Exception("Unhandled difficulty level!");
			}

			GameState.Instance.SetupResources(initialResources);
		}
	}
}
