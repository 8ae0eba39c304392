using IxveVel.Public;
using UnityEngine;

public class Map0StoryDietrich : BaseTrigger
{
	/// <summary>
	/// Plays Dietrich's scene once when this hotspot is Secured. The first two screens show no
	/// portraits.
	/// </summary>
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if(newState != HotspotState.Secured) {
			return;
		}

		if(AlreadyPlayed()) {
			return;
		}

		using(new IxveVel.Public.UnfogSectorAndZoomScope(GetHotspot())) {
			// Intro text
			var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich010"),
				// No characters needed
				new object[0]
			);
			dialogue1.ShowWithNext();

			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich020"),
				// No characters needed
				new object[0]
			);
			dialogue2.ShowWithNext();

			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich030"),
				// No characters needed
				new object[0]
			);
			// From here on the left portrait is given as an asset path rather than a character
			// type.
			dialogue3.LeftImage = "Characters/Sad/Scientifique_Happy";
			dialogue3.ShowWithNext();

			var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich040"),
				// No characters needed
				new object[0]
			);
			dialogue4.LeftImage = "Characters/Sad/Scientifique_Happy";
			dialogue4.RightImage = typeof(LeoricCharacter);
			// GrayedOut is set after LeftImage is assigned, because the flag belongs to the
			// assigned image.
			dialogue4.LeftImage.GrayedOut = true;
			dialogue4.ShowWithNext();

			var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich050"),
				// No characters needed
				new object[0]
			);
			dialogue5.LeftImage = "Characters/Sad/Scientifique_Happy";
			dialogue5.RightImage = typeof(CecaeliaCharacter);
			dialogue5.LeftImage.GrayedOut = true;
			dialogue5.ShowWithNext();

			var dialogue6 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich060"),
				// No characters needed
				new object[0]
			);
			dialogue6.LeftImage = "Characters/Sad/Scientifique_Happy";
			dialogue6.RightImage = typeof(CecaeliaCharacter);
			dialogue6.RightImage.GrayedOut = true;
			dialogue6.ShowWithNext();

			var dialogue7 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryDietrich070"),
				// No characters needed
				new object[0]
			);
			// This closing screen uses ShowLastOne to end the chain of ShowWithNext calls above.
			dialogue7.LeftImage = typeof(LeoricCharacter);
			dialogue7.ShowLastOne();
		}
	}
}
