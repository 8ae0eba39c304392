/*
 * Shows a report, then removes 6 HP from the exploring character.
 */
using IxveVel.Public;

public class ExplorationInjured : BaseRandomEvent, IRandomEvent
{
    public const int NumberOfHPToLose = 6;

    public ExplorationInjured()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationInjured010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();

        character.ModifyHPs(-NumberOfHPToLose);
    }

    public override bool CanTrigger(ICharacterState character)
    {
        // Requires more than 6 HP, so the character keeps at least 1: HP 7 ends at 1.
        return character.CurrentHP > NumberOfHPToLose;
    }
}
