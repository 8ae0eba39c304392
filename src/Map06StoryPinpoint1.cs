/*
 * When this trigger's hotspot first becomes Secured, shows one report with Leoric's token image
 * inside a scope on Sector52, found by name. Later Secured changes stop at AlreadyPlayed.
 */
using IxveVel.Public;

public class Map06StoryPinpoint1 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;

        IHotspotState h52 = HotspotFinder.Find("Sector52");
        using (new UnfogSectorAndZoomScope(h52))
        {
            new ReportDialogScreen(Text.Get("Map06StoryPinpoint010"))
            {
                ReportImage = "Characters/Tokens/TokenLeoric",
            }.ShowLastOne();
        }
    }
}
