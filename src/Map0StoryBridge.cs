using IxveVel.Public;
using UnityEngine;

public class Map0StoryBridge : BaseTrigger
{
	/// <summary>
	/// Shows a single report over this hotspot the first time it becomes Secured; no characters
	/// take part.
	/// </summary>
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if(newState != HotspotState.Secured) {
			return;
		}

		// Checks if the dialogue has previously been played
		if(AlreadyPlayed()) {
			return;
		}

		using(new IxveVel.Public.UnfogSectorAndZoomScope(GetHotspot())) {
			var dialogue1 = new IxveVel.Public.ReportDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("Map0StoryBridge010"),
				// No characters needed
				new object[0]
			);
			dialogue1.ReportImage = "ReportTokens/ExclamationMarkIcon";
			dialogue1.ShowLastOne();
		}
	}
}
