/*
 * Shows a report and repairs the location's sector by up to 70 points.
 */
using UnityEngine;
using IxveVel.Public;

public class ExplorationLandmines : BaseRandomEvent, IRandomEvent
{
	public const int NumberOfFortificationPointsToGain = 70;

	public override void Trigger(IHotspotState location, ICharacterState character)
	{
		new ReportDialogScreen(Text.Get("ExplorationLandmines010"), character)
		{
			ReportImage = character.FaceTexture
		}.ShowLastOne();
		
		// Room left below the sector maximum: max 200 and current 160 give 40, so 40 is added; a
		// full sector adds nothing.
		int hpsGainable = location.MaxSectorHP - location.CurrentSectorHP;
		int hpsToGain = Mathf.Min(NumberOfFortificationPointsToGain, hpsGainable);
		
		if(hpsToGain > 0)
			location.CurrentSectorHP += hpsToGain;
	}
}
