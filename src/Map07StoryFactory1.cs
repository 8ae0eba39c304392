/*
 * The first time this hotspot becomes Secured, shows an exclamation-mark report, then creates an
 * ElectroBomb and adds it to the global inventory. Later Secured changes stop at AlreadyPlayed.
 */
using IxveVel.Public;


public class Map07StoryFactory1 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;
        new ReportDialogScreen(Text.Get("Map07StoryFactories010"))
        {
            ReportImage = "ReportTokens/ExclamationMarkIcon",
        }.ShowLastOne();

        GameState.Instance.CreateItemAndAddItemToGlobalInventory(new ElectroBomb());
    }
}
