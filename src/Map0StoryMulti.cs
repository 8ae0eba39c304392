/*
 * Plays a three-screen conversation inside an unfog-and-zoom scope when this sector changes to
 * Secured and has not already played. The first two screens are chained with ShowWithNext and the
 * sequence ends with ShowLastOne. The last screen is given a callback that advances the tutorial.
 */
using IxveVel.Public;

using UnityEngine;

public class Map0StoryMulti : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		// Any state other than Secured returns before AlreadyPlayed is consulted.
		if(newState != HotspotState.Secured) {
			return;
		}

		if(AlreadyPlayed()) {
			return;
		}

		using(new IxveVel.Public.UnfogSectorAndZoomScope(GetHotspot())) {
			var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMulti010"),
				// No characters needed
				new object[0]
			);
			dialogue1.ShowWithNext();

			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMulti020"),
				// No characters needed
				new object[0]
			);
			dialogue2.LeftImage = typeof(CecaeliaCharacter);
			dialogue2.ShowWithNext();

			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMulti030"),
				// No characters needed
				new object[0]
			);
			dialogue3.LeftImage = typeof(MicahCharacter);
			dialogue3.ShowLastOne();
			dialogue3.SpecialEndAction = () => {
				IxveVel.Public.TutorialManager.AdvanceTutorialAfterFirstStory();
			};
		}
	}
}
