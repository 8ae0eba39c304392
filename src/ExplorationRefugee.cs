/*
 * Offers to take in a generated medic met while exploring. Accepting adds it to the group at this
 * location and then takes 2 HP from the medic; declining grants 30 scraps instead. The medic is
 * created up front so its body texture can fill the dialog's right portrait.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationRefugee : BaseRandomEvent, IRandomEvent
{
	public const int NumberOfHPToLose = 2;
	public const int ScrapsGained = 30;
	
	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var newMedic = GameState.Instance.CreateCharacter(new GenericCharacter(
			GenericCharacterArchetype.Medic, 7));
		
		new CinematicDialogScreen(Text.Get("ExplorationRefugee010"), character)
		{
			LeftImage = character.FullBodyTexture
		}.ShowWithNext();

		CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("ExplorationRefugee015"), character);
		dialog.LeftImage = character.FullBodyTexture;
		dialog.RightImage = newMedic.FullBodyTexture;
		dialog.LeftImage.GrayedOut = true;
		dialog.Options = new DialogOption[2];
		dialog.Options [0].Caption = Text.Get("ExplorationRefugee020");
		dialog.Options [0].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationRefugee025", newMedic.CharacterInfo.FullName.Translate()), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.AddPerson(newMedic, location);
			// The HP loss lands on the recruit rather than the explorer, after AddPerson has
			// placed it.
			newMedic.ModifyHPs(-NumberOfHPToLose);
		};
		dialog.Options [1].Caption = Text.Get("ExplorationRefugee030");
		dialog.Options [1].Action = () =>
		{
			new ReportDialogScreen(Text.Get("ExplorationRefugee035"), character)
			{
				ReportImage = character.FaceTexture
			}.Insert();
			GameState.Instance.ModifyCurrentScraps(ScrapsGained);
		};
		dialog.Show();
	}
}
