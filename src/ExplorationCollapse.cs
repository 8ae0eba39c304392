/*
 * Shows a report, then takes NumberOfHPToLose HP from the exploring character.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationCollapse : BaseRandomEvent, IRandomEvent
{
    public const int NumberOfHPToLose = 3;

    public ExplorationCollapse()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationCollapse010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();

        character.ModifyHPs(-NumberOfHPToLose);
    }
    
    public override bool CanTrigger(ICharacterState character)
    {
        // Strictly greater, so the loss never drops HP below 1: HP 4 becomes 1, while HP 3 blocks
        // the event.
        return character.CurrentHP > NumberOfHPToLose;
    }
}
