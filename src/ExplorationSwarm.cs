/*
 * Shows a report and takes 7 HP from the explorer.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationSwarm : BaseRandomEvent, IRandomEvent
{
	public const int NumberOfHPToLose = 7;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationSwarm010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
		
		character.ModifyHPs(-NumberOfHPToLose);
	}
	
	public override bool CanTrigger(ICharacterState character)
	{
		// Strict check: 8 HP allows the event and leaves 1, while 7 HP blocks it.
		return character.CurrentHP > NumberOfHPToLose;
	}
}
