/*
 * Shows a report with a randomly picked man-or-woman text from the base class, then grants 21
 * leadership unconditionally.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationLibrary : BaseRandomEvent, IRandomEvent
{
	public const int LeadershipGained = 21;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationLibrary010", GetManOrWomanTextRandom()), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
			
		GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
	}
}
