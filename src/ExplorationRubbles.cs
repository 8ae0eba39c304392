/*
 * Shows one report, then repairs the location's sector HP by up to 85 points, stopping at its
 * maximum.
 */
using System.Linq;

using IxveVel.Public;

using UnityEngine;

public class ExplorationRubbles : BaseRandomEvent, IRandomEvent
{
	public const int NumberOfFortificationPointsToGain = 85;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		var report = new IxveVel.Public.ReportDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("ExplorationRubbles010"),
			new object[] { character }
		);
		report.ReportImage = character.FaceTexture;
		report.ShowLastOne();

		// With 100 of 150 the gap is 50, so 50 is added; a full sector gets nothing.
		int missingFortification = location.MaxSectorHP - location.CurrentSectorHP;
		int fortificationToGain = Mathf.Min(NumberOfFortificationPointsToGain, missingFortification);
		if(fortificationToGain > 0) {
			location.CurrentSectorHP += fortificationToGain;
		}
	}
}
