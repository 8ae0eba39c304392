/*
 * When this trigger's hotspot first becomes Secured, shows one report with Micah's token image
 * inside a scope on Sector47, found by name. Later Secured changes stop at AlreadyPlayed.
 */
using IxveVel.Public;

public class Map06StoryPinpoint2 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;

        IHotspotState h47 = HotspotFinder.Find("Sector47");
        using (new UnfogSectorAndZoomScope(h47))
        {
            new ReportDialogScreen(Text.Get("Map06StoryPinpoint020"))
            {
                ReportImage = "Characters/Tokens/TokenMicah",
            }.ShowLastOne();
        }
    }
}
