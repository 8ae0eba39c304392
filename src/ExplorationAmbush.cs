/*
 * Presents an ambush choice to the exploring character: one option grants scraps, the other costs
 * HP and up to 10 leadership, with each effect applied only when the player picks that option.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationAmbush : BaseRandomEvent, IRandomEvent
{
	public const int ScrapsGained = 55;
	public const int NumberOfHPToLose = 6;
	public const int MaxLeadershipPointsToLose = 10;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationAmbush010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();
		
		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationAmbush015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/MaleWorkerBody";
		// This must follow the LeftImage assignment, since it changes that image object.
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationAmbush020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationAmbush025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentScraps(ScrapsGained);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationAmbush030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationAmbush035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			character.ModifyHPs(-NumberOfHPToLose);
			// Clamped to current leadership: 4 shown deducts 4, 25 deducts 10, and 0 or less
			// deducts nothing.
			var toDeduct = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
			if(toDeduct > 0)
				GameState.Instance.ModifyCurrentLeadership(-toDeduct);
		};
		dialog.Show();

	}
	
	public override bool CanTrigger(ICharacterState character)
	{
		// Strict check: 7 HP allows the event and leaves 1 after losing 6, while 6 HP blocks it.
		return character.CurrentHP > NumberOfHPToLose;
	}
}
