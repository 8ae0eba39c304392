/*
 * Reports the found item, then grants both the item and its blueprint, in that order, through the
 * base loot helpers.
 */
using IxveVel.Public;

public class ItemEventTheResearcher : BaseLootEvent
{
    public ItemEventTheResearcher()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        ReportDialogScreen report = new ReportDialogScreen(Text.Get("ItemEvent040", GetItemDisplayName()), character);
        report.ReportImage = GetItemImage();
        report.ShowLastOne();

        LootAndAddToBlueprints();
    }
}
