/*
 * Runs the opening of map 0 on the first new turn. A cutscene zoomed on the trigger's hotspot
 * starts with a camera shake and an explosion sound. It is followed by a report zoomed on the
 * hotspot named Sector 11, which advances the tutorial to Tutorial_Select_Cece when it ends.
 * Map0StoryTavern, in the same file, plays a short cutscene when its hotspot is first Secured and
 * moves the tutorial on to recruiting. Both return early once AlreadyPlayed is true.
 */
using IxveVel.Public;

public class Map0StoryPreamble : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
        // Nothing here filters on the turn number, so this check alone keeps the preamble from
        // replaying at later turn starts.
        if (AlreadyPlayed()) return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map0StoryPreamble050"))
            {
                LeftImage = typeof(MicahCharacter),
                SpecialStartAction = () =>
                    {
                        // The shake and the sound run from SpecialStartAction, so they are tied to
                        // the start of this first screen rather than to the trigger itself.
                        GameState.Instance.CameraShake(2.5f);
                        GameState.Instance.PlaySoundFX(SoundsConfig.Explosion1AudioClip());
                    },
                ForceStop = true
            }.ShowWithNext();

            var screen = new CinematicDialogScreen(Text.Get("Map0StoryPreamble060"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            // The three two-portrait screens gray the left, then the right, then the left
            // portrait.
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map0StoryPreamble070"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map0StoryPreamble080"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map0StoryPreamble090"))
            {
                LeftImage = typeof(CecaeliaCharacter)
            }.ShowWithNext();
        }

        // the rest of the dialog will be shown on a different window, and with a different zoom level

        var hotspot = HotspotFinder.Find("Sector 11");
        // This second scope opens after the first is disposed and moves the zoom to Sector 11 for
        // the report.
        using (new UnfogSectorAndZoomScope(hotspot))
        {
            new ReportDialogScreen(Text.Get("Map0StoryPreamble100"))
            {
                ReportImage = "ReportTokens/ExclamationMarkIcon",
                ForceStop = true,
                SpecialEndAction = () => { TutorialManager.AdvanceTutorial(TutorialSequence.Tutorial_Select_Cece); },
            }.ShowLastOne();
        }
    }
}

public class Map0StoryTavern : BaseTrigger
{

    /// <summary>
    /// Only a change into Secured counts; oldState is not consulted.
    /// </summary>
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map0StoryTavern010")).ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map0StoryTavern020"))
            {
                LeftImage = typeof(MereganCharacter),
            }.ShowWithNext();

            var screen = new CinematicDialogScreen(Text.Get("Map0StoryTavern030"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(MicahCharacter),
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            // Advancing the recruiting tutorial waits for this last screen's SpecialEndAction,
            // after the earlier tavern screens.
            new CinematicDialogScreen(Text.Get("Map0StoryTavern040"))
            {
                LeftImage = typeof(CecaeliaCharacter),

                SpecialEndAction = () => { TutorialManager.AdvanceTutorialForRecruiting(); },
            }.ShowLastOne();
        }
    }

}
