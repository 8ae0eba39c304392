/*
 * Shows one report with the character's portrait, then adds a fixed 32 food to the shared game
 * state with no condition or cap.
 */
using IxveVel.Public;

using UnityEngine;

public class ExplorationPreservatives : BaseRandomEvent, IRandomEvent
{
	public const int FoodGained = 32;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var report = new IxveVel.Public.ReportDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationPreservatives010"),
			new object[] { character }
		);
		report.ReportImage = character.FaceTexture;
		report.ShowLastOne();

		IxveVel.Public.GameState.Instance.ModifyCurrentFood(FoodGained);
	}
}
