/*
 * Plays the map's closing conversation at Sector02 and ends it with the victory screen. Show is
 * static, so it runs without a trigger instance; nothing in this file calls it. Portraits come
 * either from sprite paths or from character types, and most screens set GrayedOut on one side.
 * The final screen sets a SpecialEndAction and is the only one shown with ShowLastOne.
 */
using IxveVel.Public;

public class Map07StoryEnding : BaseTrigger
{
    /// <summary>
    /// No trigger hotspot is used here, so the scene is always placed by the Sector02 lookup below.
    /// </summary>
    public static void Show()
    {
        IHotspotState h02 = HotspotFinder.Find("Sector02");
        using (new UnfogSectorAndZoomScope(h02))
        {
            // Opening narration with no portrait.
            new CinematicDialogScreen(Text.Get("Map07StoryEnding010")).ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map07StoryEnding020"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
            }.ShowWithNext();

            // The mad scientist stays on the right through the Ending100 screen. Meanwhile the
            // sad-body left portrait changes speaker, and GrayedOut switches between the two
            // sides.
            CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding030"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding040"))
            {
                LeftImage = "Characters/Sad/LeoricBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding050"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding060"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding070"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding080"))
            {
                LeftImage = "Characters/Sad/CecaeliaBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding090"))
            {
                LeftImage = "Characters/Sad/MicahBodySad",
                RightImage = "Characters/MadScientist",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            // The left portrait changes from a sad-body path to the CecaeliaCharacter type.
            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding100"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = "Characters/MadScientist",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map07StoryEnding110"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = "Characters/Sad/Scientifique_Happy",
            };
            dialog.LeftImage.GrayedOut = true;
            // Set only on this final screen; the lambda calls ShowVictoryScreen on the
            // NGUIVictoryScreen instance.
            dialog.SpecialEndAction = () => IxveVel.InternalGameCode.NGUIVictoryScreen.Instance.ShowVictoryScreen();
            dialog.ShowLastOne();
        }
    }
}
