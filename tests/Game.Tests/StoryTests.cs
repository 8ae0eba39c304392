using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Text = IxveVel.Public.Text;
using Xunit.Abstractions;

public class StoryTests
{
    readonly ITestOutputHelper _out;
    public StoryTests(ITestOutputHelper output) { _out = output; }

    // A new game on this map as the menu starts it, on the runner's placeholder map with these triggers on named sectors.
    public static void StartMap(string map, params (string Sector, string Trigger)[] triggers)
    {
        Game.StartToMainMenu();
        foreach (var (sector, trigger) in triggers)
        {
            if (!Runner.SectorTriggers.ContainsKey(sector))
            {
                Runner.SectorTriggers[sector] = new List<string>();
            }
            Runner.SectorTriggers[sector].Add(trigger);
        }
        ScenesTransitions.LoadAndStartMap(map, DifficultyLevels.Normal, null, true);
        Runner.RunFrames(20);
    }

    public static HotspotInternal Sector(string name)
    {
        return (HotspotInternal)HotspotFinder.Find(name);
    }

    void Dump()
    {
        foreach (var e in Game.Errors) _out.WriteLine(e);
        foreach (var l in StandInPlayer.ScreenLines()) _out.WriteLine("| " + l);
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
        GameObject button = GameObject.Find("Canvas/Panel Options/Kickstarter/UnlockButton");
        KickstarterSideQuestUnlock unlock = button.GetComponent<KickstarterSideQuestUnlock>();
        InputField code = GameObject.Find("Canvas/Panel Options/Kickstarter/SecretCode").GetComponent<InputField>();
        code.text = "not-the-code";

        Runner.Execute("send Canvas/Panel Options/Kickstarter/UnlockButton OnClickUnlockButton", TextWriter.Null);

        Assert.False(GameManager.Instance.IsOldManQuestEnabled);
        Assert.True(button.activeSelf);
        Assert.Equal("not-the-code", code.text);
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
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheOldManQuestFromBehindTheGateOpensTheSkyAndTheOldManJoins()
    {
        Game.StartToMainMenu();
        GameManager.Instance.EnableOldManAndTheSkyQuest(true);
        StartMap("Map04", ("SkySector01", "Map04StoryOldMan"), ("sector42", "Map04StoryHint"));
        Assert.True(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);

        Sector("sector42").UpdateState(HotspotState.Secured);
        Assert.Equal(Text.Get("Map04StoryHint010").Translate(), GameManager.Instance.GetStoryDialog().Text.Translate());
        Sector("SkySector01").UpdateState(HotspotState.Secured);

        Assert.NotNull(GameManager.Instance.FindCharacterByType(typeof(TheOldManCharacter)));
        Dump();
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutTheUnlockTheSkySectorsStayHidden()
    {
        StartMap("Map04");

        Assert.False(GameObject.Find("OLDMANINTHESKY/SkySector01").activeSelf);
        Assert.Empty(Game.Errors);
    }
}
