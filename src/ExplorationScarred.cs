/*
 * Shows a report with a randomly chosen man or woman word filled in, then adds 8 leadership; the
 * base CanTrigger lets it fire at any time.
 */
using IxveVel.Public;

public class ExplorationScarred : BaseRandomEvent, IRandomEvent
{
    public const int LeadershipGained = 8;

    public ExplorationScarred()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationScarred010", GetManOrWomanTextRandom()), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();
        
        GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
    }
}
