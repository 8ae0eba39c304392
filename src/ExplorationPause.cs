/*
 * Offers a rest. The first option heals the explorer by up to 12 HP, capped at the Combat stat,
 * and the second grants 10 food and 10 leadership. CanTrigger lets the event fire only when the
 * explorer is below that cap.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationPause : BaseRandomEvent, IRandomEvent
{
	public const int MaxNumberOfHPToHeal = 12;
	public const int FoodGained = 10;
	public const int LeadershipGained = 10;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationPause010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();
		
		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationPause015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/FemaleWorkerBody";
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationPause020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationPause025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			// Stats.Combat serves as the HP ceiling here: Combat 20 and HP 15 give 5 remaining, so
			// 5 is healed, while HP 2 heals the full 12.
			var HPsRemaining = character.Stats.Combat - character.CurrentHP;
			var amountToAdd = Mathf.Min(MaxNumberOfHPToHeal, HPsRemaining);
			character.ModifyHPs(amountToAdd);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationPause030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationPause035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentFood(FoodGained);
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};
		dialog.Show();
	}
	
	public override bool CanTrigger(ICharacterState character)
	{
		// Requires HP below Combat, so HPsRemaining is at least 1 when Trigger runs.
		return character.CurrentHP < character.Stats.Combat;
	}
}
