/*
 * Plays the level 01 closing cutscene, zoomed on the hotspot named GenericSectorCity12, and opens
 * the victory screen from the last screen's SpecialEndAction. Show is static and checks neither
 * hotspot state nor AlreadyPlayed, so every call replays the whole sequence.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;


public class Map01StoryEnding : BaseTrigger
{
    public static void Show()
    {
        var hotspot = HotspotFinder.Find("GenericSectorCity12");
        using (new UnfogSectorAndZoomScope(hotspot))
        {
            new CinematicDialogScreen(Text.Get("Map01StoryEnding010"))
            {
                LeftImage = typeof(UrielCharacter),
            }.ShowWithNext();

            var screen = new CinematicDialogScreen(Text.Get("Map01StoryEnding020"))
            {
                LeftImage = typeof(UrielCharacter),
                RightImage = typeof(MereganCharacter),
            };
            // GrayedOut is set after construction, on the LeftImage the initializer assigned, and
            // before the screen is shown.
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryEnding030"))
            {
                LeftImage = typeof(LeoricCharacter),
            }.ShowWithNext();

            // Final screen: ShowLastOne ends the chain, and the victory screen hangs off this
            // screen's SpecialEndAction.
            screen = new CinematicDialogScreen(Text.Get("Map01StoryEnding040"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(MicahCharacter),
                SpecialEndAction = () => { NGUIVictoryScreen.Instance.ShowVictoryScreen(); }, 
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowLastOne();
                
        }
    }

}
