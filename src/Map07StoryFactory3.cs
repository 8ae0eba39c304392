/*
 * The first time this hotspot becomes Secured, shows an exclamation-mark report, then adds an
 * ElectroBomb to the global inventory, the same reward as Factory1.
 */
using IxveVel.Public;

public class Map07StoryFactory3 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;
        new ReportDialogScreen(Text.Get("Map07StoryFactories030"))
        {
            ReportImage = "ReportTokens/ExclamationMarkIcon",
        }.ShowLastOne();

        GameState.Instance.CreateItemAndAddItemToGlobalInventory(new ElectroBomb());
    }
}
