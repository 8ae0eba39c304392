/*
 * Drives story-side flows through the running game, mostly by Game.Run scripts of clicks, keys,
 * typing and pointer moves, followed by a few frames. The tests then assert on the screen lines,
 * GameManager state, the queued dialog count and Game.Errors. Some bypass the input: they call
 * ReplaceMenu, send OnClick to a component, or secure sectors directly to trigger story steps.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Text = IxveVel.Public.Text;

// Jobs 9, 10, 20 and 27: story and report dialogs, objectives, credits, the Kickstarter gate and the old man, the crash popup.
public class StoryTests
{
    [Fact]
    public void AnErrorLoggedShowsTheCrashPopupWhoseOkQuits()
    {
        Game.StartToMainMenu();

        // Any error logged through Debug.LogError brings up the crash popup a frame later, and its
        // OK button requests that the application quit.
        Debug.LogError("Something broke");
        Runner.RunFrames(1);
        Assert.Contains("== GAME CRASHED! ==", StandInPlayer.ScreenLines());
        Game.Run("click OK");

        Assert.True(StandInPlayer.QuitRequested);
    }

    [Fact]
    public void CreditsRollFromTheMenuAndEscReturnsToIt()
    {
        Game.StartToMainMenu();
        MenuManager menu = GameObject.Find("Menu Manager").GetComponent<MenuManager>();
        Runner.RunFrames(1);
        // Read after a frame, once the menu manager has a current menu.
        GameObject mainMenu = menu.CurrentMenu;

        // Replacing the menu hides the main menu, and the first line of the translated credits
        // text appearing on screen shows the credits are rolling.
        menu.ReplaceMenu(GameObject.Find("Canvas/PanelCredits"));
        Runner.RunFrames(2);
        Assert.False(mainMenu.activeSelf);
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains(Text.Get("HighlandsCredits").Translate().Split('\n')[0]));
        // Esc both closes the credits and reactivates the menu they replaced.
        Game.Run("key Escape", "frames 1");

        Assert.False(CreditsRoll.Opened);
        Assert.True(mainMenu.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AWrongKickstarterCodeIsRefusedAndTheQuestStaysLocked()
    {
        Game.StartToMainMenu();
        // The text goes into the SecretCode input field, found by its path under the options
        // panel.
        Game.Run("click Options", "type \"Canvas/Panel Options/Kickstarter/SecretCode\" not-the-code");

        Game.Run("click Unlock", "frames 1");

        // A wrong code leaves the quest disabled, the typed text and the Unlock button on screen,
        // and the field still editable.
        Assert.False(GameManager.Instance.IsOldManQuestEnabled);
        Assert.Contains("not-the-code", StandInPlayer.ScreenLines());
        Assert.Contains("Unlock", StandInPlayer.ScreenLines());
        Assert.True(GameObject.Find("Canvas/Panel Options/Kickstarter/SecretCode").GetComponent<InputField>().interactable);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnUnlockedQuestSavedInTheOptionsIsLoadedAtStartWithTheOptions()
    {
        Game.StartToMainMenu();
        // The unlock and a music volume of 0.3 are saved with the player configs, and a start
        // reading that folder must restore both.
        GameManager.Instance.EnableOldManAndTheSkyQuest(true);
        GeneralConfig.MusicVolume = 0.3f;
        GameManager.Instance.SavePlayerConfigData();

        Game.StartToMainMenu(Application.persistentDataPath);

        Assert.True(GameManager.Instance.IsOldManQuestEnabled);
        Assert.Equal(0.3f, GeneralConfig.MusicVolume);
        Game.Run("click Options");
        // The options screen shows the unlocked text in place of the Unlock button.
        Assert.Contains("Content Unlocked!", StandInPlayer.ScreenLines());
        Assert.DoesNotContain("Unlock", StandInPlayer.ScreenLines());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheOldManQuestFromBehindTheGateOpensTheSkyAndTheOldManJoins()
    {
        // The quest is enabled through the setup action passed to StartMap, and the next two
        // assertions check that Map04 then shows the sky sector and is set up for the old man.
        Game.StartMap("Map04", () => GameManager.Instance.EnableOldManAndTheSkyQuest(true), ("SkySector01", "Map04StoryOldMan"), ("sector42", "Map04StoryHint"));
        Assert.True(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);
        Assert.True(Map04InitTrigger.CurrentMap4SetupForOldMan);

        Game.Sector("sector42").UpdateState(HotspotState.Secured);
        Runner.RunFrames(1);
        // Securing sector42 makes the hint story's first text the current story dialog.
        Assert.Equal(Text.Get("Map04StoryHint010").Translate(), GameManager.Instance.GetStoryDialog().Text.Translate());
        Game.Sector("SkySector01").UpdateState(HotspotState.Secured);

        Assert.NotNull(GameManager.Instance.FindCharacterByType(typeof(TheOldManCharacter)));
        // Securing the sky sector adds the old man to the roster and leaves 4 + 12 dialogs queued.
        Assert.Equal(4 + 12, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutTheUnlockTheSkySectorsStayHidden()
    {
        Game.StartMap("Map04");

        Assert.False(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void StoryDialogsGoOnWithNextEnterEscAndTheReportCloseButtons()
    {
        // Each way on is checked in turn: the Next button, Return, Esc, the close button's
        // component and a click on the report's close area. After Esc, the screen shows text 070.
        Game.StartMap("Map04", null, ("sector44", "Map04StoryIntro"));
        Assert.Contains(Game.Shown("Map04StoryIntro010"), StandInPlayer.ScreenLines());

        Game.Run("click " + Game.Shown("DialogOptionNext"), "frames 1");
        Assert.Contains(Game.Shown("Map04StoryIntro020"), StandInPlayer.ScreenLines());
        Game.Run("key Return", "frames 1");
        Assert.Contains(Game.Shown("Map04StoryIntro030"), StandInPlayer.ScreenLines());
        Game.Run("key Escape", "frames 1");
        Assert.Contains(Game.Shown("Map04StoryIntro070"), StandInPlayer.ScreenLines());
        // OnClick is sent straight to the close button's component rather than through a pointer.
        HUDReportScreen.Instance.GetObject("ReportScreen/CloseButton").GetComponent<ReportScreenCloseButton>().SendMessage("OnClick");
        Runner.RunFrames(1);
        Assert.Contains(Game.Shown("Map04StoryIntro080"), StandInPlayer.ScreenLines());
        Game.Run("point ReportScreenUIRoot/ReportScreen/CloseReportScreen", "mouse 0 click", "frames 1");

        // After the last close, no dialog stays queued, the last text is gone and no modal window
        // is open.
        Assert.Equal(0, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.DoesNotContain(Game.Shown("Map04StoryIntro080"), StandInPlayer.ScreenLines());
        Assert.False(HUDGeneral.IsModalWindowOpened);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ADialogOptionRunsItsActionAndTheOtherIsNotTaken()
    {
        Game.StartMap("Map1");
        // The map's own dialogs are read through first, so the dialog shown below is the only one
        // up.
        Game.ReadDialogs();
        string taken = null;
        new CinematicDialogScreen(Text.Get("Map01StoryIntro010"))
        {
            Options = new[]
            {
                new DialogOption { Caption = Text.Get("DialogOptionNext"), Action = () => taken = "next" },
                new DialogOption { Caption = UntranslatedText.CreateFakeText("Leave"), Action = () => taken = "leave" },
            }
        }.Show();
        Runner.RunFrames(1);

        // Clicking the plain-text caption runs only its action; the Next option's action never
        // sets taken.
        Game.Run("click Leave");

        Assert.Equal("leave", taken);
        Assert.Equal(0, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    // Map01's, with the count of its cities taken; Map6's on the runner's map as it starts, whose scene holds the
    // triggers that the screen looks up
    [Theory]
    [InlineData("Map1", "Map01Objective_Header", "Map01Objective_Header_01", "GenericSectorCity06", "GenericSectorCity09")]
    [InlineData("Map6", "Map06Objective_Header", "Map06Objective_03")]
    public void TheObjectivesButtonShowsTheMapsObjectivesAsAReport(string map, string header, string line, params string[] secured)
    {
        Game.StartMap(map);
        // Map01's intro read, and the camera back from its zoom with the dashboard
        Game.ReadDialogs();
        Runner.RunFrames(30);
        // The number of sectors secured here fills the objective line's argument: two cities for
        // Map1, none for Map6.
        foreach (string sector in secured)
        {
            Game.Sector(sector).UpdateState(HotspotState.Secured);
        }

        Game.Run("point HUDDashboardRoot/ObjectiveScreenButton", "mouse 0 click", "frames 1");

        // The report is the last screen line; it must start with the header and contain the
        // objective line, with that line's trailing whitespace trimmed.
        string report = StandInPlayer.ScreenLines().Last();
        Assert.StartsWith(Game.Shown(header), report);
        Assert.Contains(Game.Shown(line, secured.Length).TrimEnd(), report);
        // Building the report must not log the message about calling ToString() directly.
        Assert.DoesNotContain(Game.Logged, l => l.StartsWith("Calling ToString() directly"));
        Assert.Empty(Game.Errors);
    }
}
