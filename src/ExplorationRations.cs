/*
 * Shows a report and adds 27 food with no cap or condition attached.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationRations : BaseRandomEvent, IRandomEvent
{
	public const int FoodGained = 27;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationRations010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();

		GameState.Instance.ModifyCurrentFood(FoodGained);
	}
}
