/*
 * Two level triggers: one plays this map's opening story when a new turn starts, unless
 * AlreadyPlayed reports it has already run, and the other keeps a shared count of secured goal
 * hotspots. The story shows a fixed chain of cinematic dialog screens inside a scope built on the
 * trigger's own hotspot. It then shows a report inside a scope for Sector15 and opens scopes for
 * three more sectors, each scope disposed before the next begins. The goal trigger adds or
 * subtracts one on a static counter in Map07ScriptedSuperBreach, so every instance writes to the
 * same value.
 */
using System;
using IxveVel.Public;
using Random = UnityEngine.Random;

public class Map07StoryIntro : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
        // The guard runs before any scope is opened, so a repeat call skips both the dialog and
        // every sector scope below.
        if (AlreadyPlayed())
        {
            return;
        }

        // All 17 cinematic screens, keys 010 to 170, are created and shown before this scope is
        // disposed.
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            CinematicDialogScreen screen;

            new CinematicDialogScreen(Text.Get("Map07StoryIntro010"))
            {
                LeftImage = "Characters/MadScientist"
            }.
            ShowWithNext();

            // LeftImage and RightImage accept either a resource path string or a character type;
            // GrayedOut is set after the initializer so it applies to the image just assigned, and
            // the grayed side changes from screen to screen.
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro020"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof (MereganCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro030"))
            {
                LeftImage = typeof(CecaeliaCharacter),
                RightImage = typeof(MereganCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro040"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(MereganCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
            
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro050"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(MereganCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro060"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(MereganCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro070"))
            {
                LeftImage = typeof(LeoricCharacter),
                RightImage = typeof(MereganCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();
            
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro080"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(MereganCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro090"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(UrielCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro100"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(UrielCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro110"))
            {
                LeftImage = "Characters/MadScientist",
                RightImage = typeof(UrielCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map07StoryIntro120"))
            {
                LeftImage = "Characters/MadScientist"
            }.
            ShowWithNext();

            // Screen 130 sets no portrait, and screens 010, 120, 140 and 170 set only the left
            // one.
            new CinematicDialogScreen(Text.Get("Map07StoryIntro130")).
            ShowWithNext();
            new CinematicDialogScreen(Text.Get("Map07StoryIntro140"))
            {
                LeftImage = typeof(UrielCharacter)
            }.
            ShowWithNext();
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro150"))
            {
                LeftImage = typeof(UrielCharacter),
                RightImage = typeof(LeoricCharacter)
            };
            screen.LeftImage.GrayedOut = true;
            screen.ShowWithNext();
            screen = new CinematicDialogScreen(Text.Get("Map07StoryIntro160"))
            {
                LeftImage = typeof(MicahCharacter),
                RightImage = typeof(LeoricCharacter)
            };
            screen.RightImage.GrayedOut = true;
            screen.ShowWithNext();
            new CinematicDialogScreen(Text.Get("Map07StoryIntro170"))
            {
                LeftImage = typeof(CecaeliaCharacter)
            }.
            ShowWithNext();

        }


        // The report is the only screen here shown with ShowLastOne and with ForceStop set, and
        // its text key 180 continues the 010 to 170 sequence.
        using (new UnfogSectorAndZoomScope(HotspotFinder.Find("Sector15")))
        {
            new ReportDialogScreen(Text.Get("Map07StoryIntro180"))
            {
                ReportImage = "ReportTokens/ExclamationMarkIcon",
                ForceStop = true
            }.
            ShowLastOne();
        }

        // These three scopes have empty bodies, so for each sector only what the scope does on
        // creation and disposal takes effect, one sector after another.
        using (new UnfogSectorAndZoomScope(HotspotFinder.Find("Sector21")))
        {
           
        }

        using (new UnfogSectorAndZoomScope(HotspotFinder.Find("Sector47")))
        {
        }

        using (new UnfogSectorAndZoomScope(HotspotFinder.Find("Sector61")))
        {
        }
    }
}

public class Map07TakeGoal : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        // The assert runs before the counter changes, so a Discovered state is flagged before it
        // can alter the count.
        DebugUtils.Assert(newState != HotspotState.Discovered, "Should not be 'Discovered' state!");

        // Secured adds one and every other new state subtracts one, without reading oldState;
        // securing two goals and then losing one leaves the counter at 1.
        if (newState == HotspotState.Secured)
        {
            Map07ScriptedSuperBreach.NumberOfGoalsTakenMap7 += 1;
        }
        else
        {
            Map07ScriptedSuperBreach.NumberOfGoalsTakenMap7 += -1;
        }
    }
}
