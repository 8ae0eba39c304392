/*
 * Presents a choice where the first option costs up to 11 leadership and the second costs up to 8
 * food while granting 15 leadership. Each loss is clamped to the amount the game state shows at
 * the moment the option runs.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationPacifist : BaseRandomEvent, IRandomEvent
{
	public const int MaxLeadershipPointsToLose = 11; 
	public const int MaxFoodToLose = 8;
	public const int LeadershipGained = 15;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationPacifist010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();
		
		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationPacifist015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/MaleCombatBody";
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationPacifist020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationPacifist025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			// With 6 leadership shown this deducts 6, with 30 it deducts 11, and at 0 or below it
			// deducts nothing.
			var toDeduct = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
			if(toDeduct > 0)
				GameState.Instance.ModifyCurrentLeadership(-toDeduct);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationPacifist030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationPacifist035"), character)
			{
				ReportImage = character.FaceTexture
			}.ShowLastOne();
			// Food is clamped the same way, but the 15 leadership is added even when no food was
			// taken.
			var food = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
			if(food > 0)
				GameState.Instance.ModifyCurrentFood(-food);
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};
		dialog.Show();
	}
}
