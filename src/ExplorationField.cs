/*
 * Shows a report with ShowLastOne, then adds 42 scraps with no cap or condition attached.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationField : BaseRandomEvent, IRandomEvent
{
	public const int ScrapsGained = 42;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationField010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();

		GameState.Instance.ModifyCurrentScraps(ScrapsGained);
	}
}
