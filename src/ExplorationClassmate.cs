/*
 * Offers to recruit a generated mechanic met while exploring. The mechanic is created before any
 * screen so its name can fill the opening text and its body texture the dialog. Accepting adds it
 * to the group at this location; declining instead gives 27 leadership and removes up to 15 food.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationClassmate : BaseRandomEvent, IRandomEvent
{
	public const int LeadershipGained = 27;
	public const int MaxFoodToLose = 15;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		// CreateCharacter runs even if the player declines; only option 0 passes the result to
		// AddPerson.
		var newMechanic = GameState.Instance.CreateCharacter(new GenericCharacter(
			GenericCharacterArchetype.Mechanic, 9));
		
		new CinematicDialogScreen(Text.Get("ExplorationClassmate010", newMechanic.CharacterInfo.FullName.Translate()), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationClassmate015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = newMechanic.FullBodyTexture;
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationClassmate020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationClassmate025", newMechanic.CharacterInfo.FullName.Translate()), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.AddPerson(newMechanic, location);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationClassmate030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationClassmate035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
			// Clamped to current food: 9 food loses 9, and 40 loses 15.
			var toDeduct = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
			if(toDeduct > 0)
				GameState.Instance.ModifyCurrentFood(-toDeduct);
		};
		dialog.Show();
	}
}
