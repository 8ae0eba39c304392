using IxveVel.Public;
using UnityEngine;

// -------------------------------------------------------------------
// This trigger is to do some story about discovering the father
// -------------------------------------------------------------------
public class Map0StoryGate : BaseTrigger
{
	/// <summary>
	/// Plays the father scene once when Secured, then adds the father at this hotspot and sets
	/// TutorialManager.HasFoundFather.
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
			var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate010"),
				// No characters needed
				new object[0]
			);
			dialogue1.LeftImage = typeof(CecaeliaCharacter);
			dialogue1.ShowWithNext();

			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate020"),
				// No characters needed
				new object[0]
			);
			dialogue2.LeftImage = typeof(CecaeliaCharacter);
			dialogue2.RightImage = typeof(FatherCharacter);
			// Each two-portrait screen grays out one side. The flag must follow the assignment of
			// the image it applies to.
			dialogue2.LeftImage.GrayedOut = true;
			dialogue2.ShowWithNext();

			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate030"),
				// No characters needed
				new object[0]
			);
			dialogue3.LeftImage = typeof(LeoricCharacter);
			dialogue3.RightImage = typeof(FatherCharacter);
			dialogue3.RightImage.GrayedOut = true;
			dialogue3.ShowWithNext();

			var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate040"),
				// No characters needed
				new object[0]
			);
			dialogue4.LeftImage = typeof(LeoricCharacter);
			dialogue4.RightImage = typeof(FatherCharacter);
			dialogue4.LeftImage.GrayedOut = true;
			dialogue4.ShowWithNext();

			var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate050"),
				// No characters needed
				new object[0]
			);
			dialogue5.LeftImage = typeof(MicahCharacter);
			dialogue5.RightImage = typeof(FatherCharacter);
			dialogue5.RightImage.GrayedOut = true;
			dialogue5.ShowWithNext();

			var dialogue6 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryGate060"),
				// No characters needed
				new object[0]
			);
			dialogue6.LeftImage = typeof(MicahCharacter);
			dialogue6.RightImage = typeof(FatherCharacter);
			dialogue6.LeftImage.GrayedOut = true;
			// Ends the chain. The character and flag changes below are made after this call,
			// outside the dialogue.
			dialogue6.ShowLastOne();

			// Add the Father at the end after we're done
			IxveVel.Public.GameState.Instance.AddPerson(IxveVel.Public.GameState.Instance.CreateCharacter(new FatherCharacter()), GetHotspot());

			// Set right after the father is added to the game state.
			IxveVel.Public.TutorialManager.HasFoundFather = true;
		}
	}
}
