using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Text = IxveVel.Public.Text;

// Jobs 9, 10, 20 and 27: story and report dialogs, objectives, credits, the Kickstarter gate and the old man, the crash popup.
public class StoryTests
{
    // A new game on this map as the menu starts it, on the runner's placeholder map with these triggers put on named
    // sectors by the runner's command.
    public static void StartMap(string map, params (string Sector, string Trigger)[] triggers)
    {
        foreach (var (sector, trigger) in triggers)
        {
            Runner.Execute("trigger \"" + sector + "\" " + trigger, TextWriter.Null);
        }
        MainMenuUiFunctions menu = GameObject.Find("Menu Manager").GetComponent<MainMenuUiFunctions>();
        Runner.RunFrames(1);
        menu.OnMapPicked(map);
        menu.OnSelectDifficultyLevel("Normal");
        Runner.RunFrames(20);
    }

    public static HotspotInternal Sector(string name)
    {
        return (HotspotInternal)HotspotFinder.Find(name);
    }

    // An NGUI button of the runner's HUD, clicked as a player clicks it.
    static void Click(string path)
    {
        Runner.Execute("point " + path, TextWriter.Null);
        Runner.Execute("mouse 0 click", TextWriter.Null);
        Runner.RunFrames(1);
    }

    static string Shown(string textId)
    {
        return Text.Get(textId).Translate();
    }

    [Fact]
    public void AnErrorLoggedShowsTheCrashPopupWhoseOkQuits()
    {
        Game.StartToMainMenu();

        Debug.LogError("Something broke");
        Runner.RunFrames(1);
        Assert.Contains("== GAME CRASHED! ==", StandInPlayer.ScreenLines());
        Runner.Execute("click OK", TextWriter.Null);

        Assert.True(StandInPlayer.QuitRequested);
    }

    [Fact]
    public void CreditsRollFromTheMenuAndEscReturnsToIt()
    {
        Game.StartToMainMenu();
        MenuManager menu = GameObject.Find("Menu Manager").GetComponent<MenuManager>();
        Runner.RunFrames(1);
        GameObject mainMenu = menu.CurrentMenu;

        menu.ReplaceMenu(GameObject.Find("Canvas/PanelCredits"));
        Runner.RunFrames(2);
        Assert.False(mainMenu.activeSelf);
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains(Text.Get("HighlandsCredits").Translate().Split('\n')[0]));
        Runner.Execute("key Escape", TextWriter.Null);
        Runner.RunFrames(1);

        Assert.False(CreditsRoll.Opened);
        Assert.True(mainMenu.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AWrongKickstarterCodeIsRefusedAndTheQuestStaysLocked()
    {
        Game.StartToMainMenu();
        Runner.Execute("click Options", TextWriter.Null);
        Runner.Execute("type \"Canvas/Panel Options/Kickstarter/SecretCode\" not-the-code", TextWriter.Null);

        Runner.Execute("click Unlock", TextWriter.Null);
        Runner.RunFrames(1);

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
        GameManager.Instance.EnableOldManAndTheSkyQuest(true);
        GeneralConfig.MusicVolume = 0.3f;
        GameManager.Instance.SavePlayerConfigData();

        Game.StartToMainMenu(Application.persistentDataPath);

        Assert.True(GameManager.Instance.IsOldManQuestEnabled);
        Assert.Equal(0.3f, GeneralConfig.MusicVolume);
        Runner.Execute("click Options", TextWriter.Null);
        Assert.Contains("Content Unlocked!", StandInPlayer.ScreenLines());
        Assert.DoesNotContain("Unlock", StandInPlayer.ScreenLines());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheOldManQuestFromBehindTheGateOpensTheSkyAndTheOldManJoins()
    {
        Game.StartToMainMenu();
        GameManager.Instance.EnableOldManAndTheSkyQuest(true);
        StartMap("Map04", ("SkySector01", "Map04StoryOldMan"), ("sector42", "Map04StoryHint"));
        Assert.True(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);
        Assert.True(Map04InitTrigger.CurrentMap4SetupForOldMan);

        Sector("sector42").UpdateState(HotspotState.Secured);
        Runner.RunFrames(1);
        Assert.Equal(Text.Get("Map04StoryHint010").Translate(), GameManager.Instance.GetStoryDialog().Text.Translate());
        Sector("SkySector01").UpdateState(HotspotState.Secured);

        Assert.NotNull(GameManager.Instance.FindCharacterByType(typeof(TheOldManCharacter)));
        Assert.Equal(4 + 12, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutTheUnlockTheSkySectorsStayHidden()
    {
        Game.StartToMainMenu();
        StartMap("Map04");

        Assert.False(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void StoryDialogsGoOnWithNextEnterEscAndTheReportCloseButtons()
    {
        Game.StartToMainMenu();
        StartMap("Map04", ("sector44", "Map04StoryIntro"));
        Assert.Contains(Shown("Map04StoryIntro010"), StandInPlayer.ScreenLines());

        Runner.Execute("click " + Shown("DialogOptionNext"), TextWriter.Null);
        Runner.RunFrames(1);
        Assert.Contains(Shown("Map04StoryIntro020"), StandInPlayer.ScreenLines());
        Runner.Execute("key Return", TextWriter.Null);
        Runner.RunFrames(1);
        Assert.Contains(Shown("Map04StoryIntro030"), StandInPlayer.ScreenLines());
        Runner.Execute("key Escape", TextWriter.Null);
        Runner.RunFrames(1);
        Assert.Contains(Shown("Map04StoryIntro070"), StandInPlayer.ScreenLines());
        HUDReportScreen.Instance.GetObject("ReportScreen/CloseButton").GetComponent<ReportScreenCloseButton>().SendMessage("OnClick");
        Runner.RunFrames(1);
        Assert.Contains(Shown("Map04StoryIntro080"), StandInPlayer.ScreenLines());
        Click("ReportScreenUIRoot/ReportScreen/CloseReportScreen");

        Assert.Equal(0, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.DoesNotContain(Shown("Map04StoryIntro080"), StandInPlayer.ScreenLines());
        Assert.False(HUDGeneral.IsModalWindowOpened);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ADialogOptionRunsItsActionAndTheOtherIsNotTaken()
    {
        Game.StartToMainMenu();
        StartMap("Map1");
        StoryTriggerTests.ReadDialogs();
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

        Runner.Execute("click Leave", TextWriter.Null);

        Assert.Equal("leave", taken);
        Assert.Equal(0, GameManager.Instance.NumberOfQueuedDialogs);
        Assert.Empty(Game.Errors);
    }

    [Theory]
    [InlineData("Map1", "Map01Objective_Header")]
    [InlineData("Map02", "Map02Objective010_Header")]
    [InlineData("Map03", "Map03Objective_Header")]
    [InlineData("Map04", "Map04Objective_Header")]
    [InlineData("Map05", "Map05Objective_Header")]
    [InlineData("Map6", "Map06Objective_Header")]
    [InlineData("Map7", "Map07Objective_Header")]
    public void TheObjectivesButtonShowsTheMapsObjectivesAsAReport(string map, string header)
    {
        Game.StartToMainMenu();
        StartMap(map, ("Sector04", "Map02StoryPlug"), ("Sector04", "Map06StoryEldrich"), ("Sector04", "Map06StoryMeregan"));
        if (map == "Map1")
        {
            // Map01's intro read, and the camera back from its zoom with the dashboard
            StoryTriggerTests.ReadDialogs();
            Runner.RunFrames(30);
            Sector("GenericSectorCity06").UpdateState(HotspotState.Secured);
            Sector("GenericSectorCity09").UpdateState(HotspotState.Secured);
        }

        Click("HUDDashboardRoot/ObjectiveScreenButton");

        string report = StandInPlayer.ScreenLines().Last();
        Assert.StartsWith(Shown(header), report);
        if (map == "Map1")
        {
            Assert.Contains(Text.Get("Map01Objective_Header_01", 2).Translate(), report);
        }
        Assert.Empty(Game.Errors);
    }
}
