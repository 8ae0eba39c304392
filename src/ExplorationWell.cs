/*
 * Shows a report, then removes up to 6 food from the global stock.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationWell : BaseRandomEvent, IRandomEvent
{
    public const int MaxFoodToLose = 6;

    public ExplorationWell()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationWell010"), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();

        // Clamped to current food: 4 food loses 4, 10 loses 6, and 0 loses nothing.
        int foodToLose = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
        if (foodToLose > 0)
        {
            GameState.Instance.ModifyCurrentFood(-foodToLose);
        }
    }
}
