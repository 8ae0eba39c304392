/*
 * Offers to recruit a generated combatant. The character is created first so its translated name
 * and body texture appear in the screens and reports. Accepting adds it to the group at this
 * location through AddPerson; declining grants 16 leadership and never passes it to AddPerson.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationOutlaw : BaseRandomEvent, IRandomEvent
{
	public const int LeadershipGained = 16;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		// Created before the choice is known, so it exists whichever option the player takes, and
		// its name can fill the opening text.
		var newCombatant = GameState.Instance.CreateCharacter(new GenericCharacter(
			GenericCharacterArchetype.Combatant, 4));
		
		new CinematicDialogScreen(Text.Get("ExplorationOutlaw010", newCombatant.CharacterInfo.FullName.Translate()), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationOutlaw015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = newCombatant.FullBodyTexture;
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationOutlaw020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationOutlaw025", newCombatant.CharacterInfo.FullName.Translate()), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.AddPerson(newCombatant, location);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationOutlaw030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationOutlaw035", newCombatant.CharacterInfo.FullName.Translate()), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
		};
		dialog.Show();
	}
}
