/*
 * Shows a report whose text gets a randomly chosen man-or-woman word from the base class, then
 * adds 27 leadership unconditionally.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationBreakthrough : BaseRandomEvent, IRandomEvent
{
	public const int LeadershipGained = 27;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationBreakthrough010", GetManOrWomanTextRandom()), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
			
		GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
	}
}
