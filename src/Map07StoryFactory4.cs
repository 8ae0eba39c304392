/*
 * The first time this hotspot becomes Secured, shows an exclamation-mark report, then adds 100 to
 * current scraps instead of giving an item.
 */
using IxveVel.Public;

public class Map07StoryFactory4 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;
        new ReportDialogScreen(Text.Get("Map07StoryFactories040"))
        {
            ReportImage = "ReportTokens/ExclamationMarkIcon",
        }.ShowLastOne();

        GameState.Instance.ModifyCurrentScraps(100);
    }
}
