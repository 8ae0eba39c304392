/*
 * Presents a choice where the first option costs up to 8 leadership and the second costs up to 6
 * food but repairs the location's sector by up to 25 points. Every amount is clamped against live
 * state when the chosen option's closure runs.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationTraitor : BaseRandomEvent, IRandomEvent
{
	public const int MaxLeadershipPointsToLose = 8;
	public const int MaxFoodToLose = 6;
	public const int NumberOfFortificationPointsToGain = 25;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationTraitor010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationTraitor015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/MaleWorkerBody";
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationTraitor020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationTraitor025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			// Clamped to the leadership shown: 3 deducts 3, 20 deducts 8, and 0 or less deducts
			// nothing.
			int leadership = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
			if(leadership > 0)
				GameState.Instance.ModifyCurrentLeadership(-leadership);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationTraitor030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationTraitor035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			var food = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
			if(food > 0)
				GameState.Instance.ModifyCurrentFood(-food);
			// The repair fills only the gap to the maximum: max 100 and current 90 add 10. It is
			// applied even if no food was taken.
			var hpsGainable = location.MaxSectorHP - location.CurrentSectorHP;
			var hpsToGain = Mathf.Min(NumberOfFortificationPointsToGain, hpsGainable);
			if(hpsToGain > 0)
				location.CurrentSectorHP += hpsToGain;
		};
		dialog.Show();
	}
}
