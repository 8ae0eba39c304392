/*
 * Reports the item by name and image, then unlocks only its blueprint; no copy of the item is
 * added to the inventory.
 */
using IxveVel.Public;

public class ItemEventTheSage : BaseLootEvent
{
    public ItemEventTheSage()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent050", GetItemDisplayName()), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        GainBlueprintOnly();
    }
}
