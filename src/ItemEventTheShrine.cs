/*
 * Trades up to 4 scraps for an item's blueprint: the amount actually taken is put into the report
 * text, then only the blueprint is unlocked and no item is added.
 */
using UnityEngine;

using IxveVel.Public;

public class ItemEventTheShrine : BaseLootEvent
{
    public const int MaxScrapsToLose = 4;

    public ItemEventTheShrine()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        // Clamped to current scraps; CanTrigger requires at least 1, so normally 1 to 4 is taken,
        // and 0 only reaches the warning branch.
        int scrapsToLose = Mathf.Min(GameState.Instance.CurrentScrapsDisplay, MaxScrapsToLose);
        if (scrapsToLose > 0)
        {
            GameState.Instance.ModifyCurrentScraps(-scrapsToLose);
        }
        else
        {
            DebugUtils.LogWarning("Should not have triggered the event with 0 scraps available!");
        }
        
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent070", GetItemDisplayName(), scrapsToLose), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        GainBlueprintOnly();
    }

    public override bool CanTrigger(ICharacterState character)
    {
        return GameState.Instance.CurrentScrapsDisplay >= 1;
    }
}
