/*
 * When this trigger's hotspot first becomes Secured, shows one report with Cecaelia's token image
 * inside a scope on Sector43, found by name. Later Secured changes stop at AlreadyPlayed.
 */
using IxveVel.Public;

public class Map06StoryPinpoint3 : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;

        IHotspotState h43 = HotspotFinder.Find("Sector43");
        using (new UnfogSectorAndZoomScope(h43))
        {
            new ReportDialogScreen(Text.Get("Map06StoryPinpoint030"))
            {
                ReportImage = "Characters/Tokens/TokenCecaelia",
            }.ShowLastOne();
        }
    }
}
