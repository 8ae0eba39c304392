/*
 * The first time this hotspot becomes Secured, shows an exclamation-mark report, then creates a
 * FullPlate and adds it to the global inventory. Later Secured changes stop at AlreadyPlayed.
 */
using IxveVel.Public;

public class Map07StoryFactory2 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;
        new ReportDialogScreen(Text.Get("Map07StoryFactories020"))
        {
            ReportImage = "ReportTokens/ExclamationMarkIcon",
        }.ShowLastOne();

        GameState.Instance.CreateItemAndAddItemToGlobalInventory(new FullPlate());
    }
}
