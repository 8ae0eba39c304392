/*
 * Shows a report filled with a randomly picked man-or-woman text, then adds 20 food
 * unconditionally.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationSoup : BaseRandomEvent, IRandomEvent
{
	public const int FoodGained = 20;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationSoup010", GetManOrWomanTextRandom()), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
		GameState.Instance.ModifyCurrentFood(FoodGained);
	}
}
