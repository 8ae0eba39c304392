/*
 * Reports the item by name and image, then unlocks only its blueprint without adding the item to
 * the inventory.
 */
using IxveVel.Public;

public class ItemEventTheStrongbox : BaseLootEvent
{
    public ItemEventTheStrongbox()
    {
    }

    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent060", GetItemDisplayName()), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        GainBlueprintOnly();
    }
}
