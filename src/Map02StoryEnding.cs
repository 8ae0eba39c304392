/*
 * Plays the level 02 closing cutscene, zoomed on the hotspot named Elevator_Sector12, and opens
 * the victory screen from the last screen's SpecialEndAction. Like Map01StoryEnding.Show, it is
 * static and has no state or AlreadyPlayed check, so each call replays it in full.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;


public class Map02StoryEnding : BaseTrigger
{

    public static void Show()
    {
        var hotspot = HotspotFinder.Find("Elevator_Sector12");
        using (new UnfogSectorAndZoomScope(hotspot))
        {
            new CinematicDialogScreen(Text.Get("Map02StoryEnding010"))
            {
                LeftImage = typeof(UrielCharacter),
            }.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map02StoryEnding020"))
            {
                LeftImage = typeof(CecaeliaCharacter),
            }.ShowWithNext();

            // These three screens pair Cecaelia with Meregan and gray the left, then the right,
            // then the left portrait again.
            var screen = new CinematicDialogScreen(Text.Get("Map02StoryEnding030"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = typeof(MereganCharacter),
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryEnding040"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = typeof(MereganCharacter),
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryEnding050"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = typeof(MereganCharacter),
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            // Like 020, this single-portrait screen sets no GrayedOut flag.
            new CinematicDialogScreen(Text.Get("Map02StoryEnding060"))
            {
                LeftImage = typeof(MicahCharacter),
            }.ShowWithNext();

            // The victory screen is tied to this final screen's SpecialEndAction, so it comes
            // after every earlier screen in the chain.
            screen = new CinematicDialogScreen(Text.Get("Map02StoryEnding070"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = typeof(UrielCharacter),
                SpecialEndAction = () => { NGUIVictoryScreen.Instance.ShowVictoryScreen(); }, 
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowLastOne();

        }
    }

}
