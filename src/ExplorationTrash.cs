/*
 * Shows a report to the exploring character, then adds a flat 15 scraps to the global stock; with
 * no CanTrigger override, the base default lets it fire in any state.
 */
using IxveVel.Public;

public class ExplorationTrash : BaseRandomEvent, IRandomEvent
{
    public const int ScrapsGained = 15;

    public ExplorationTrash()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationTrash010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();
        
        GameState.Instance.ModifyCurrentScraps(ScrapsGained);
    }
}
