/*
 * Shows a report and removes up to 12 food, clamped to current food: 5 food loses 5, and zero or
 * negative food loses nothing.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationChief : BaseRandomEvent, IRandomEvent
{
	public const int MaxFoodToLose = 12;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationChief010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
			
		var food = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
		
		if(food > 0)
			GameState.Instance.ModifyCurrentFood(-food);
	}
}
