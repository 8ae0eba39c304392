/*
 * Shows a report, then adds a flat 30 scraps to the global stock; with no CanTrigger override, the
 * base default lets it fire at any time.
 */
using IxveVel.Public;

public class ExplorationMerchant : BaseRandomEvent, IRandomEvent
{
    public const int ScrapsGained = 30;

    public ExplorationMerchant()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationMerchant010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();
        
        GameState.Instance.ModifyCurrentScraps(ScrapsGained);
    }
}
