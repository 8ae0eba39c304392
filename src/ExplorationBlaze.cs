/*
 * Shows a report and removes up to 30 scraps, clamped to the current count, so a stock of 12 loses
 * 12 and an empty stock loses nothing.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationBlaze : BaseRandomEvent, IRandomEvent
{
	public const int MaxScrapsToLose = 30;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationBlaze010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
			
		int scrapsToLose = Mathf.Min(GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
		
		if(scrapsToLose > 0)
			GameState.Instance.ModifyCurrentScraps(-scrapsToLose);
	}
}
