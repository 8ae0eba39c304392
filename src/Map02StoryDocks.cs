/*
 * Plays a one-off level 02 cutscene, zoomed on its hotspot, when that hotspot first becomes
 * Secured. A leader portrait given as a sprite path stays on the right through most screens while
 * the character on the left changes. The chain ends with ShowLastOne.
 */
using IxveVel.Public;
using UnityEngine;


public class Map02StoryDocks : BaseTrigger
{


    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;

        // All nine screens are created and shown inside this using block, before the scope is
        // disposed.
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map02StoryDocks010"))
            {
                LeftImage = typeof (LeoricCharacter),
            }.ShowWithNext();

            // A middle screen with no portraits.
            new CinematicDialogScreen(Text.Get("Map02StoryDocks020")).ShowWithNext();

            // RightImage takes a resource path string here instead of a character type, as the
            // level 01 cat scenes also do.
            var screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks030"))
            {
                LeftImage = typeof (LeoricCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            // From here to the end the grayed side flips on every screen, starting and finishing
            // with the left one grayed.
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks040"))
            {
                LeftImage = typeof (CecaeliaCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks050"))
            {
                LeftImage = typeof (CecaeliaCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks060"))
            {
                LeftImage = typeof (UrielCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks070"))
            {
                LeftImage = typeof (UrielCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks080"))
            {
                LeftImage = typeof (LeoricCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map02StoryDocks090"))
            {
                LeftImage = typeof (LeoricCharacter),
                RightImage = "Characters/MaleLeaderBody",
            };
            screen.LeftImage.GrayedOut = true;
            // ShowLastOne on the ninth screen closes the chain.
            screen.ShowLastOne();
        }
    }



}
