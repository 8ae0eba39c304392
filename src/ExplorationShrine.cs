/*
 * Shows a report and removes up to 18 scraps, clamped to the current count, so 7 scraps lose 7 and
 * a zero or negative stock loses nothing.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationShrine : BaseRandomEvent, IRandomEvent
{
	public const int MaxScrapsToLose = 18;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationShrine010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
			
		int scrapsToLose = Mathf.Min(GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
		
		if(scrapsToLose > 0)
			GameState.Instance.ModifyCurrentScraps(-scrapsToLose);
	}
}
