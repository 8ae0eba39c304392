/*
 * Advances the map 0 fortify tutorial step when this sector becomes Secured and has not already
 * played; no dialogue is shown.
 */
using IxveVel.Public;

using UnityEngine;

public class Map0StoryFortify : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if(newState != HotspotState.Secured) {
			return;
		}

		if(AlreadyPlayed()) {
			return;
		}

		IxveVel.Public.TutorialManager.AdvanceTutorialForMap0Fortify();
	}
}
