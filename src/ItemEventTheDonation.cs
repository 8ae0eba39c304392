/*
 * Trades up to 2 food for an item, reports the amount actually taken beside the item's name, then
 * adds the item to the inventory without its blueprint.
 */
using UnityEngine;

using IxveVel.Public;

public class ItemEventTheDonation : BaseLootEvent
{
    public const int MaxFoodToLose = 2;

    public ItemEventTheDonation()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        int foodToLose = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
        if (foodToLose > 0)
        {
            GameState.Instance.ModifyCurrentFood(-foodToLose);
        }
        else
        {
            DebugUtils.LogWarning("Should not have triggered the event with 0 food available!");
        }
        
        // foodToLose is computed before the report, so the text shows the real amount: holding 1
        // food gives 1.
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent030", GetItemDisplayName(), foodToLose), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        LootOnly();
    }

    public override bool CanTrigger(ICharacterState character)
    {
        return GameState.Instance.CurrentFoodDisplay >= 1;
    }
}
