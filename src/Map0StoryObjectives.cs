using IxveVel.Public;

using UnityEngine;

/// <summary>
/// At turn start, plays the tutorial objectives briefing, but only when TutorialManager allows it.
/// </summary>
public class Map0StoryObjectives : BaseTrigger
{
	public override void OnNewTurnStart(int turn)
	{
		// When this returns false nothing is shown this turn. The check runs again on every new
		// turn.
		if(!IxveVel.Public.TutorialManager.TryTriggerAfterHealingDialog()) {
			return;
		}

		// All seven screens are built inside this scope, which unfogs and zooms on this sector.
		// The scope is disposed right after the last screen is queued.
		using(new IxveVel.Public.UnfogSectorAndZoomScope(GetHotspot())) {
			var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives010"),
				// No characters needed
				new object[0]
			);
			dialogue1.LeftImage = typeof(MereganCharacter);
			dialogue1.ShowWithNext();

			// Objectives part 1
			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives020"),
				// No characters needed
				new object[0]
			);
			dialogue2.LeftImage = typeof(MereganCharacter);
			dialogue2.RightImage = typeof(LeoricCharacter);
			// Within each pair of screens the grayed side flips: first the left portrait, then the
			// right.
			dialogue2.LeftImage.GrayedOut = true;
			dialogue2.ShowWithNext();

			// Objectives part 2
			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives030"),
				// No characters needed
				new object[0]
			);
			dialogue3.LeftImage = typeof(MereganCharacter);
			dialogue3.RightImage = typeof(LeoricCharacter);
			dialogue3.RightImage.GrayedOut = true;
			dialogue3.ShowWithNext();

			// Objectives part 3
			var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives040"),
				// No characters needed
				new object[0]
			);
			dialogue4.LeftImage = typeof(MereganCharacter);
			dialogue4.RightImage = typeof(CecaeliaCharacter);
			dialogue4.LeftImage.GrayedOut = true;
			dialogue4.ShowWithNext();

			// Objectives part 4
			var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives050"),
				// No characters needed
				new object[0]
			);
			dialogue5.LeftImage = typeof(MereganCharacter);
			dialogue5.RightImage = typeof(CecaeliaCharacter);
			dialogue5.RightImage.GrayedOut = true;
			dialogue5.ShowWithNext();

			// Objectives part 5
			var dialogue6 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives060"),
				// No characters needed
				new object[0]
			);
			dialogue6.LeftImage = typeof(MereganCharacter);
			dialogue6.RightImage = typeof(MicahCharacter);
			dialogue6.LeftImage.GrayedOut = true;
			dialogue6.ShowWithNext();

			// Objectives part 6
			var dialogue7 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryObjectives070"),
				// No characters needed
				new object[0]
			);
			dialogue7.LeftImage = typeof(MereganCharacter);
			dialogue7.RightImage = typeof(MicahCharacter);
			dialogue7.RightImage.GrayedOut = true;
			// Ends the chain; every earlier screen uses ShowWithNext.
			dialogue7.ShowLastOne();
		}
	}
}
