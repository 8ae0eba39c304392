/*
 * Shows a report with a randomly chosen man or woman word filled in, then removes up to 10 food
 * from the global stock.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationFamished : BaseRandomEvent, IRandomEvent
{
    public const int MaxFoodToLose = 10;

    public ExplorationFamished()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationFamished010", GetManOrWomanTextRandom()), character);
        report.ReportImage = character.FaceTexture;
        report.ShowLastOne();

        // Clamped to current food: with 7 food, 7 is removed; with 0, nothing is.
        int foodToLose = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
        if (foodToLose > 0)
        {
            GameState.Instance.ModifyCurrentFood(-foodToLose);
        }
    }
}
