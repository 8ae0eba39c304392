/*
 * Shows a single painkiller report, then heals the character by up to 15 HP without passing their
 * Combat stat.
 */
using System.Linq;

using IxveVel.Public;

using UnityEngine;

public class ExplorationPainkiller : BaseRandomEvent, IRandomEvent
{
	public const int MaxNumberOfHPToHeal = 15;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var report = new IxveVel.Public.ReportDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationPainkiller010", BaseRandomEvent.GetManOrWomanTextRandom()),
			new object[] { character }
		);
		report.ReportImage = character.FaceTexture;
		report.ShowLastOne();

		// With Combat 40 and HP 32 the heal is 8, while HP 10 gets the full 15; passing CanTrigger
		// keeps missingHP at least 1.
		int missingHP = character.Stats.Combat - character.CurrentHP;
		int hpToHeal = Mathf.Min(MaxNumberOfHPToHeal, missingHP);
		character.ModifyHPs(hpToHeal);
	}

	public override bool CanTrigger(ICharacterState character)
	{
		return character.CurrentHP < character.Stats.Combat;
	}
}
