/*
 * Plays a scripted conversation when this sector changes to Secured and has not already played,
 * then moves the tutorial on. The fog is lifted and the view zoomed for the length of the using
 * block. Six screens are chained with ShowWithNext and closed by ShowLastOne, and the tutorial
 * step is attached to the last screen as a callback.
 */
using IxveVel.Public;

using UnityEngine;

public class Map0StoryHelp : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		// Only a change into Secured continues; any other transition returns at once.
		if(newState != HotspotState.Secured) {
			return;
		}

		if(AlreadyPlayed()) {
			return;
		}

		// The scope covers only the screens queued inside this block.
		using(new IxveVel.Public.UnfogSectorAndZoomScope(GetHotspot())) {
			var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp010"),
				// No characters needed
				new object[0]
			);
			dialogue1.LeftImage = typeof(LeoricCharacter);
			dialogue1.ShowWithNext();

			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp020"),
				// No characters needed
				new object[0]
			);
			dialogue2.LeftImage = typeof(LeoricCharacter);
			dialogue2.RightImage = typeof(CecaeliaCharacter);
			dialogue2.LeftImage.GrayedOut = true;
			dialogue2.ShowWithNext();

			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp030"),
				// No characters needed
				new object[0]
			);
			dialogue3.LeftImage = typeof(MicahCharacter);
			dialogue3.ShowWithNext();

			var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp040"),
				// No characters needed
				new object[0]
			);
			dialogue4.LeftImage = typeof(LeoricCharacter);
			dialogue4.RightImage = typeof(CecaeliaCharacter);
			dialogue4.RightImage.GrayedOut = true;
			dialogue4.ShowWithNext();

			var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp050"),
				// No characters needed
				new object[0]
			);
			dialogue5.LeftImage = typeof(LeoricCharacter);
			dialogue5.RightImage = typeof(CecaeliaCharacter);
			dialogue5.LeftImage.GrayedOut = true;
			dialogue5.ShowWithNext();

			var dialogue6 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryHelp060"),
				// No characters needed
				new object[0]
			);
			dialogue6.LeftImage = typeof(LeoricCharacter);
			dialogue6.RightImage = typeof(CecaeliaCharacter);
			dialogue6.RightImage.GrayedOut = true;
			// The tutorial step is a callback on the final screen rather than a direct call, which
			// ties it to that screen instead of running it while the sequence is being queued.
			dialogue6.SpecialEndAction = () => {
				IxveVel.Public.TutorialManager.AdvanceTutorialAfterBreak2();
			};
			dialogue6.ShowLastOne();
		}
	}
}
