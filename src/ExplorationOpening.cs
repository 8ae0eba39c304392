/*
 * Presents a choice where the first option trades up to 25 scraps for 15 leadership and the second
 * costs the explorer 5 HP. Both outcomes are closures on the dialog options, so resource values
 * are read when the player chooses, not when Trigger starts.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationOpening : BaseRandomEvent, IRandomEvent
{
	public const int MaxScrapsToLose = 25;
	public const int LeadershipGained = 15;
	public const int NumberOfHPToLose = 5;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationOpening010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationOpening015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/FemaleMechBody02";
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationOpening020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationOpening025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			// Clamped to scraps on hand: 10 scraps loses 10 and 0 loses nothing. The 15 leadership
			// below is granted either way.
			var toDeduct = Mathf.Min(GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
			if(toDeduct > 0)
				GameState.Instance.ModifyCurrentScraps(-toDeduct);
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationOpening030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationOpening035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			character.ModifyHPs(-NumberOfHPToLose);
		};
		dialog.Show();

	}
	
	public override bool CanTrigger(ICharacterState character)
	{
		// Strict check: 6 HP allows the event and leaves 1, while 5 HP blocks it.
		return character.CurrentHP > NumberOfHPToLose;
	}
}
