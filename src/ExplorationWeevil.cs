/*
 * Runs an exploration event where a character meets an academic and the player chooses what to
 * give away. Trigger queues an intro screen, then a two-option screen. Each option's closure
 * inserts a report, removes up to a capped amount of one resource, and grants leadership. Both
 * options give the same leadership reward.
 */
using System;
using System.Linq;

using IxveVel.Public;

using UnityEngine;

public class ExplorationWeevil : BaseRandomEvent, IRandomEvent
{
	public const int MaxFoodToLose = 15;
	public const int MaxScrapsToLose = 25;
	public const int LeadershipGained = 15;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationWeevil010"),
			new object[] { character }
		);
		dialogue1.LeftImage = character.FullBodyTexture;
		dialogue1.ShowWithNext();

		var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationWeevil015"),
			new object[] { character }
		);
		dialogue2.LeftImage = character.FullBodyTexture;
		dialogue2.RightImage = "Characters/FemaleAcademicBody";
		dialogue2.LeftImage.GrayedOut = true;
		dialogue2.Options = new IxveVel.Public.DialogOption[2];

		// First choice: give away food
		dialogue2.Options[0] = new IxveVel.Public.DialogOption();
		dialogue2.Options[0].Caption = IxveVel.Public.Text.Get("ExplorationWeevil020");
		dialogue2.Options[0].Action = () => {
			var report = new IxveVel.Public.ReportDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("ExplorationWeevil025"),
				new object[] { character }
			);
			report.ReportImage = character.FaceTexture;
			report.Insert();

			// The displayed food amount sets the ceiling on the loss: 6 shown loses 6, 40 shown
			// loses 15, and 0 skips the call.
			int foodToLose = Mathf.Min(IxveVel.Public.GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
			if(foodToLose > 0) {
				IxveVel.Public.GameState.Instance.ModifyCurrentFood(-foodToLose);
			}
			// Leadership is granted even when nothing was lost because the stock was empty.
			IxveVel.Public.GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};

		// Second choice: give away scraps
		dialogue2.Options[1] = new IxveVel.Public.DialogOption();
		dialogue2.Options[1].Caption = IxveVel.Public.Text.Get("ExplorationWeevil030");
		dialogue2.Options[1].Action = () => {
			var report = new IxveVel.Public.ReportDialogScreen(
				// Get the text entry
				IxveVel.Public.Text.Get("ExplorationWeevil035"),
				new object[] { character }
			);
			report.ReportImage = character.FaceTexture;
			report.Insert();

			// Uses the same cap as the food option with a ceiling of 25: 10 scraps shown loses 10,
			// and 60 loses 25.
			int scrapsToLose = Mathf.Min(IxveVel.Public.GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
			if(scrapsToLose > 0) {
				IxveVel.Public.GameState.Instance.ModifyCurrentScraps(-scrapsToLose);
			}
			IxveVel.Public.GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};

		dialogue2.Show();
	}
}
