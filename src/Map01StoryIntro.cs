/*
 * Plays the level 01 opening story on the first new turn it sees, in three stages. First comes a
 * long two-portrait cutscene zoomed on the trigger's hotspot, then a report zoomed on
 * GenericSectorCity12, then a closing report shown after that zoom scope has ended.
 * Map01StoryTavern, in the same file, shows a single report when its own hotspot is first Secured.
 * Both use AlreadyPlayed so later turns or state changes do not replay them.
 */
using IxveVel.Public;
using UnityEngine;


public class Map01StoryIntro : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
        // The turn argument is ignored, so this check alone keeps the intro from repeating at each
        // turn start.
        if (AlreadyPlayed()) return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            // The first screen has no portraits.
            new CinematicDialogScreen(Text.Get("Map01StoryIntro010")).ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryIntro020"))
            {
                LeftImage = typeof(MicahCharacter)
            }.ShowWithNext();

            var screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro030"))
            {
                LeftImage = typeof(MicahCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            // From here on, each screen grays exactly one of its two portraits.
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro040"))
            {
                LeftImage = typeof(MereganCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro050"))
            {
                LeftImage = typeof(MereganCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro060"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro070"))
            {
                LeftImage = typeof(MereganCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
                
            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro080"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();
                
            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro090"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(CecaeliaCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
                
            // For the last four screens the right portrait switches to Leoric and then Micah, and
            // each pair is shown twice with the opposite side grayed.
            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro100"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(LeoricCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();
                
            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro110"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(LeoricCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro120"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(MicahCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();
                
            screen = new CinematicDialogScreen(Text.Get("Map01StoryIntro130"))
            {
                LeftImage = typeof(UrielCharacter), RightImage = typeof(MicahCharacter)
            };
            screen.RightImage.GrayedOut = true;
            // The cutscene's last screen still uses ShowWithNext; only the final report's
            // ShowLastOne closes the chain.
            screen.ShowWithNext();
        }

        // Words of wisdom
        // at this point, we go back to the default zoom, since the last sequence was more important
        var hotspot = HotspotFinder.Find("GenericSectorCity12");
        // This second zoom scope, on GenericSectorCity12, opens only after the first has been
        // disposed, so the two scopes never overlap.
        using (new UnfogSectorAndZoomScope(hotspot))
        {
            new ReportDialogScreen(Text.Get("Map01StoryIntro140"))
            {
                ReportImage = "ReportTokens/ExclamationMarkIcon", 
                ForceStop = true,
            }
            .ShowWithNext();
        }

        // the rest of the dialog will be shown on a different window, and with a different zoom level

        new ReportDialogScreen(Text.Get("Map01StoryIntro150"))
        {
            ReportImage = "ReportTokens/ExclamationMarkIcon", 
            ForceStop = true,
        }
        .ShowLastOne();

    }

}

/// <summary>
/// Shows one tavern report, zoomed on its hotspot, the first time that hotspot becomes Secured;
/// nothing else happens.
/// </summary>
public class Map01StoryTavern : BaseTrigger
{

    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;
        
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            // Unlike the other screens, this text lookup passes two extra arguments, first and 1.
            new ReportDialogScreen(Text.Get("ReportNewTavern", "first", "1"))
            {
                ReportImage = "UI/Recruitement Screen/tavern_icon",
            }
            .ShowWithNext();
        }
    }

}
