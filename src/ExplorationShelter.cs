/*
 * Shows a report, then removes up to 10 scraps from the global stock.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationShelter : BaseRandomEvent, IRandomEvent
{
    public const int MaxScrapsToLose = 10;

    public ExplorationShelter()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationShelter010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();

        // The loss is clamped to current scraps: 6 scraps loses 6 and 0 loses nothing, so this
        // event does not push the total negative.
        int scrapsToLose = Mathf.Min(GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
        if (scrapsToLose > 0)
        {
            GameState.Instance.ModifyCurrentScraps(-scrapsToLose);
        }
    }
}
