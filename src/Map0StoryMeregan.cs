using IxveVel.Public;

using UnityEngine;

public class Map0StoryMeregan : BaseTrigger
{
	/// <summary>
	/// Plays Meregan's first meeting once on Secured, then adds Meregan at this hotspot and grants
	/// resources.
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
				IxveVel.Public.Text.Get("Map0StoryMeregan010"),
				// No characters needed
				new object[0]
			);
			dialogue1.LeftImage = typeof(MicahCharacter);
			dialogue1.ShowWithNext();

			var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMeregan020"),
				// No characters needed
				new object[0]
			);
			dialogue2.LeftImage = typeof(MicahCharacter);
			dialogue2.RightImage = typeof(LeoricCharacter);
			dialogue2.LeftImage.GrayedOut = true;
			dialogue2.ShowWithNext();

			var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMeregan030"),
				// No characters needed
				new object[0]
			);
			dialogue3.ShowWithNext();

			var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMeregan040"),
				// No characters needed
				new object[0]
			);
			dialogue4.LeftImage = typeof(MereganCharacter);
			dialogue4.ShowWithNext();

			var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMeregan050"),
				// No characters needed
				new object[0]
			);
			dialogue5.LeftImage = typeof(MereganCharacter);
			dialogue5.RightImage = typeof(MicahCharacter);
			dialogue5.LeftImage.GrayedOut = true;
			dialogue5.ShowWithNext();

			var dialogue6 = new IxveVel.Public.CinematicDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryMeregan060"),
				// No characters needed
				new object[0]
			);
			dialogue6.LeftImage = typeof(MereganCharacter);
			dialogue6.RightImage = typeof(MicahCharacter);
			dialogue6.RightImage.GrayedOut = true;
			// The end action advances the tutorial for healing; it is assigned before ShowLastOne
			// is called.
			dialogue6.SpecialEndAction = () => {
				IxveVel.Public.TutorialManager.AdvanceTutorialForHealing();
			};
			dialogue6.ShowLastOne();

			// Add Meregan to the game at the end
			IxveVel.Public.GameState.Instance.AddPerson(IxveVel.Public.GameState.Instance.CreateCharacter(new MereganCharacter()), GetHotspot());

			// Once Meregan has joined, the full stats bar is switched on and 500 food and 10
			// leadership are added. This happens only on the pass that got past AlreadyPlayed.
			IxveVel.Public.TutorialManager.ShowFullStatsBar = true;
			IxveVel.Public.GameState.Instance.ModifyCurrentFood(500);
			IxveVel.Public.GameState.Instance.ModifyCurrentLeadership(10);
		}
	}
}
