/*
 * Plays a four-screen cutscene zoomed on its hotspot the first time that hotspot becomes Secured.
 * Later state changes and states other than Secured return without showing anything.
 */
using IxveVel.Public;
using UnityEngine;


public class Map01StoryEntrance : BaseTrigger
{


    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map01StoryEntrance010"))
            {
                LeftImage = typeof(LeoricCharacter),
            }.ShowWithNext();

            var screen = new CinematicDialogScreen(Text.Get("Map01StoryEntrance020"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(MicahCharacter),
            };
            // Both two-portrait screens gray the left portrait while the right one changes from
            // one character to the next.
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryEntrance030"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(MereganCharacter),
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            // ShowLastOne closes the chain started by the ShowWithNext calls above.
            new CinematicDialogScreen(Text.Get("Map01StoryEntrance040"))
            {
                LeftImage = typeof(UrielCharacter),
            }.ShowLastOne();
        }
    }



}
