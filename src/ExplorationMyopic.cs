/*
 * Stages a two-option encounter after an opening cinematic: the first option grants 15 leadership,
 * and the second costs the explorer 2 HP and gives 10 food. Effects run inside the option
 * closures, so nothing changes until the player picks.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationMyopic : BaseRandomEvent, IRandomEvent
{
	public const int LeadershipGained = 15;
	public const int NumberOfHPToLose = 2;
	public const int FoodGained = 10;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new CinematicDialogScreen(Text.Get("ExplorationMyopic010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationMyopic015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = "Characters/FemaleCombatBody03";
		// This is set after LeftImage is assigned, since it changes that image object.
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationMyopic020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationMyopic025"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationMyopic030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationMyopic035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			character.ModifyHPs(-NumberOfHPToLose);
			GameState.Instance.ModifyCurrentFood(FoodGained);
		};
		dialog.ShowLastOne();
	}

	public override bool CanTrigger(ICharacterState character)
	{
		// Strict check: 3 HP allows the event and leaves 1 if the second option is taken, while 2
		// HP blocks it.
		return character.CurrentHP > NumberOfHPToLose;
	}
}
