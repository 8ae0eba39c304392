/*
 * Plays the map's opening story on a new turn start, unless AlreadyPlayed reports true. A chain of
 * cinematic dialogs runs inside a scope on this trigger's own hotspot. The scope then moves to
 * sectors 47, 52, 43, 02, 03 and 07, each found by name through HotspotFinder. Only Sector47 and
 * Sector02 show a report; the other sector scopes are opened and disposed with nothing inside.
 * Every screen is chained with ShowWithNext except the Sector02 report, which uses ShowLastOne.
 */
using IxveVel.Public;

public class Map06StoryIntro : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
        // The turn argument is not read; AlreadyPlayed alone decides whether the whole sequence is
        // skipped, including every later sector scope.
        if (AlreadyPlayed())
            return;

        // Every dialog in this block is shown while the scope on this trigger's hotspot is open;
        // the scope is disposed at the closing brace, before any sector scope below is created.
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map06StoryIntro010"))
            {
                LeftImage = typeof(CecaeliaCharacter),
            }.ShowWithNext();

            // From here each pair of screens keeps the same two portraits and moves GrayedOut
            // between the left and right image, so the marked side alternates from one line to the
            // next.
            CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro020"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = "Characters/MaleCombatBody01",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro030"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = "Characters/MaleCombatBody01",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro040"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = "Characters/MaleCombatBody01",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro050"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = "Characters/MaleCombatBody01",
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro060"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = "Characters/MaleCombatBody01",
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map06StoryIntro070"))
            {
                LeftImage = typeof(CecaeliaCharacter),
            }.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro080"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = typeof(LeoricCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro090"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = typeof(LeoricCharacter),
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryIntro100"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = typeof(LeoricCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();
        }

        // Each sector scope is created and disposed before the next Find, so only one sector scope
        // is open at a time.
        IHotspotState h47 = HotspotFinder.Find("Sector47");
        using (new UnfogSectorAndZoomScope(h47))
        {
            new ReportDialogScreen(Text.Get("Map06StoryIntro110"))
            {
                ReportImage = "ReportTokens/ExclamationMarkIcon",
                ForceStop = true,
            }.ShowWithNext();
        }

        // The body is empty, so this scope is created and disposed with no screen shown; its only
        // effect is whatever the scope does on entry and exit. Sectors 43, 03 and 07 below follow
        // the same pattern.
        IHotspotState h52 = HotspotFinder.Find("Sector52");
        using (new UnfogSectorAndZoomScope(h52))
        {
        }

        IHotspotState h43 = HotspotFinder.Find("Sector43");
        using (new UnfogSectorAndZoomScope(h43))
        {
        }

        IHotspotState h02 = HotspotFinder.Find("Sector02");
        using (new UnfogSectorAndZoomScope(h02))
        {
            // This ShowLastOne ends the chain of ShowWithNext screens begun at the top of the
            // method.
            new ReportDialogScreen(Text.Get("Map06StoryIntro120"))
            {
                ReportImage = "ReportTokens/ExclamationMarkIcon",
                ForceStop = true,
            }.ShowLastOne();
        }

        IHotspotState h03 = HotspotFinder.Find("Sector03");
        using (new UnfogSectorAndZoomScope(h03))
        {
        }

        IHotspotState h07 = HotspotFinder.Find("Sector07");
        using (new UnfogSectorAndZoomScope(h07))
        {
        }
    }
}
