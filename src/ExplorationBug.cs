/*
 * Shows a report and takes 9 HP from the explorer.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationBug : BaseRandomEvent, IRandomEvent
{
	public const int NumberOfHPToLose = 9;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationBug010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
		
		character.ModifyHPs(-NumberOfHPToLose);
	}
	
	public override bool CanTrigger(ICharacterState character)
	{
		// Strict check: 10 HP allows the event and leaves 1, while 9 HP blocks it.
		return character.CurrentHP > NumberOfHPToLose;
	}
}
