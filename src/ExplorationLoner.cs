/*
 * Shows a report, then takes up to 4 leadership from the global total.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationLoner : BaseRandomEvent, IRandomEvent
{
    public const int MaxLeadershipPointsToLose = 4;

    public ExplorationLoner()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationLoner010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();
        
        // Capped at current leadership, so this step never pushes it below zero: 10 loses 4, 2
        // loses 2, and 0 loses none.
        int leadershipToLose = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
        if (leadershipToLose > 0)
        {
            GameState.Instance.ModifyCurrentLeadership(-leadershipToLose);
        }
    }
}
