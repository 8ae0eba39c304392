/*
 * Reports the found item by name and image, then adds it to the inventory without unlocking its
 * blueprint.
 */
using IxveVel.Public;

public class ItemEventTheRuin : BaseLootEvent
{
    public ItemEventTheRuin()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent010", GetItemDisplayName()), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        LootOnly();
    }
}
