/*
 * Runs an exploration event where a character meets a worker and the player must pick one of two
 * costs. Trigger queues an intro screen with ShowWithNext, then a two-option choice screen. Each
 * option holds a closure over the character and location; when that option is picked, the closure
 * inserts a report and then applies its effect. CanTrigger guards the HP option so it cannot take
 * the character to zero HP or below.
 */
using System;
using System.Linq;

using IxveVel.Public;

using UnityEngine;

public class ExplorationMob : BaseRandomEvent, IRandomEvent
{
	public const int MaxLeadershipPointsToLose = 14;
	public const int NumberOfHPToLose = 5;
	public const int NumberOfFortificationPointsToGain = 60;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationMob010"),
			new object[] { character }
		);
		dialogue1.LeftImage = character.FullBodyTexture;
		dialogue1.ShowWithNext();

		var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationMob015"),
			new object[] { character }
		);
		dialogue2.LeftImage = character.FullBodyTexture;
		dialogue2.RightImage = "Characters/MaleWorkerBody";
		dialogue2.LeftImage.GrayedOut = true;
		dialogue2.Options = new IxveVel.Public.DialogOption[2];

		// First choice: lose some leadership
		dialogue2.Options[0] = new IxveVel.Public.DialogOption();
		dialogue2.Options[0].Caption = IxveVel.Public.Text.Get("ExplorationMob020");
		dialogue2.Options[0].Action = () => {
			var report = new IxveVel.Public.ReportDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("ExplorationMob025"),
				new object[] { character }
			);
			report.ReportImage = character.FaceTexture;
			report.Insert();

			// Leadership loss is capped by the displayed amount: with 9 shown the option takes 9,
			// with 20 shown it takes the full 14, and with 0 no change is made.
			int leadershipToLose = Mathf.Min(IxveVel.Public.GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
			if(leadershipToLose > 0) {
				IxveVel.Public.GameState.Instance.ModifyCurrentLeadership(-leadershipToLose);
			}
		};

		// Second choice: lose health but fortify the sector
		dialogue2.Options[1] = new IxveVel.Public.DialogOption();
		dialogue2.Options[1].Caption = IxveVel.Public.Text.Get("ExplorationMob030");
		dialogue2.Options[1].Action = () => {
			var report = new IxveVel.Public.ReportDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("ExplorationMob035"),
				new object[] { character }
			);
			report.ReportImage = character.FaceTexture;
			report.Insert();

			// CanTrigger requires more than 5 HP, so when it was checked first the character keeps
			// at least 1 HP after this loss.
			character.ModifyHPs(-NumberOfHPToLose);

			// The gain is capped by the gap to the maximum: 170 of 200 leaves 30 missing, so 30 is
			// added, while a full sector gives 0 and is left unchanged.
			int missingFortification = location.MaxSectorHP - location.CurrentSectorHP;
			int fortificationToGain = Mathf.Min(NumberOfFortificationPointsToGain, missingFortification);
			if(fortificationToGain > 0) {
				location.CurrentSectorHP += fortificationToGain;
			}
		};

		dialogue2.Show();
	}

	public override bool CanTrigger(ICharacterState character)
	{
		return character.CurrentHP > NumberOfHPToLose;
	}
}
