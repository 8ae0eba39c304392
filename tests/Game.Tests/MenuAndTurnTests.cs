/*
 * Each test starts from the title scene or a started map and drives it as a player would, by label
 * clicks, keys, sent events, sliders and the mouse wheel. What the player sees is read back
 * through Shown, and saves are checked by their paths from SaveFile. The static Phases list is
 * shared by the tests and filled by PhaseRecorder once a test adds it to GlobalTriggers.
 * StartNewGame starts the tutorial with Sector02 emptied, so ending a turn brings no battle.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Jobs 2-8, 11 and 14 driven through the runner as a player drives them: the title scene's menu, the keys, the mouse.
public class MenuAndTurnTests
{
    /// <summary>
    /// The list is static and outlives each test, which is why the test that reads it clears it
    /// first.
    /// </summary>
    static readonly List<TurnPhase> Phases = new List<TurnPhase>();

    // Records the turn phases as the game's triggers see them start.
    class PhaseRecorder : BaseTrigger
    {
        /// <summary>
        /// Appends each phase as it starts, so the list gives the order in which the phases ran.
        /// </summary>
        public override void OnTurnPhaseStart(int turn, TurnPhase phase)
        {
            Phases.Add(phase);
        }
    }

    /// <summary>
    /// Assert.Contains(text, Shown()) matches a whole shown line, not part of one.
    /// </summary>
    static List<string> Shown()
    {
        return StandInPlayer.ScreenLines();
    }

    static GameManager GM
    {
        get { return GameManager.Instance; }
    }

    /// <summary>
    /// For example, "1", "QuickSave" and "AutoSave" give the files for save slot 1, the quicksave
    /// and the autosave.
    /// </summary>
    static string SaveFile(string name)
    {
        return Path.Combine(Application.persistentDataPath, GeneralConfig.GenerateSaveFileName(name));
    }

    static void StartNewGame()
    {
        Game.StartTutorial();
        // no enemies next to the starting sector: the turn ends without a battle (battles are the battle screen's job)
        Game.Sector("Sector02").EnemiesInSector.Clear();
    }

    [Fact]
    public void TheMainMenuOpensAndClosesWithEscapeInGameResumesAndQuits()
    {
        Game.StartToMainMenu();
        // Before any game has started, the menu offers New Game but not Resume Game.
        Assert.Contains("New Game", Shown());
        Assert.DoesNotContain("Resume Game", Shown());
        Game.Run("click New Game", "click Normal", "frames 40");
        Assert.False(GM.ShouldShowMainMenuUI);
        // After New Game and Normal, the menu is hidden and no Canvas is left in the scene.
        Assert.Null(GameObject.FindObjectOfType<Canvas>());
        // the tutorial's preamble is read first
        Game.ReadDialogs();
        Game.Run("frames 1");

        Game.Run("key Escape", "frames 2");
        Assert.True(GM.ShouldShowMainMenuUI);
        Assert.Contains("Resume Game", Shown());
        Game.Run("click Resume Game", "frames 2");
        Assert.False(GM.ShouldShowMainMenuUI);
        // Two presses of Escape open the menu and close it again.
        Game.Run("key Escape", "frames 2", "key Escape", "frames 2");
        Assert.False(GM.ShouldShowMainMenuUI);

        Game.Run("key Escape", "frames 2");
        // click Quit makes Execute return false, and the quit request is recorded.
        Assert.False(Runner.Execute("click Quit", TextWriter.Null));
        Assert.True(StandInPlayer.QuitRequested);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ANewGameThroughTheMapPickerStartsTurnOneWithTheHeroesOnTheStartingHotspot()
    {
        Game.StartToMainMenu();
        // The C, LeftShift, E chord turns cheat inputs on, and with them New Game lists the maps
        // to pick from.
        Game.Run("key C LeftShift E", "click New Game");
        Assert.Contains(GeneralConfig.Map2Name, Shown());
        Game.Run("click " + GeneralConfig.TutorialMapName, "click Hard", "frames 40");

        Assert.True(GM.GameStarted);
        Assert.Equal(DifficultyLevels.Hard, GM.DifficultyLevel);
        Assert.Equal(1, GM.CurrentTurn);
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
        Assert.Equal(3, GM.PeopleCount);
        // Each of the three characters stands on a hotspot marked StartingHotspot.
        Assert.All(GM.GetPeopleList(), c => Assert.True(((CharacterStateInternal)c).Location.GetComponent<Hotspot>().StartingHotspot));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void EndingTheTurnRunsEveryPhaseUpkeepAndTheAutosave()
    {
        StartNewGame();
        HotspotInternal start = Game.Sector("Sector01");
        // The rally is set to the cap so that Sector01 yields its resources at this upkeep.
        start.ResourcesGenerationCurrentValue = start.LinkedSector.SectorStatResourcesMaxValue;
        GM.GlobalTriggers.Add(new PhaseRecorder());
        Phases.Clear();

        Game.Run("send HUDDashboardRoot/EndOfTurnButton OnClick", "frames 100");

        // The phases must come in exactly this order, ending with PlayerActions of the new turn.
        Assert.Equal(new[] { TurnPhase.EndOfTurn, TurnPhase.PrepareBattles, TurnPhase.ManageBattles, TurnPhase.Upkeep, TurnPhase.Report, TurnPhase.PlayerActions }, Phases);
        Assert.Equal(2, GM.CurrentTurn);
        // The food starts at 500, gains 3 from the sector and loses 2 for each of the 3
        // characters: 497.
        Assert.Equal(500 + 3 - 3 * 2, GM.CurrentFoodDisplay);
        Assert.Equal(3, GM.CurrentScrapsDisplay);
        Assert.Equal(20 + 1, GM.CurrentLeadershipDisplay);
        // Ending the turn writes the AutoSave file.
        Assert.True(File.Exists(SaveFile("AutoSave")));
        Assert.Empty(Game.Errors);
    }

    // Upkeep spawns on an enemy sector every ninth turn, and from Map1 on once the ninth turn is past: Map6's a raider.
    [Fact]
    public void EnemySectorsGainASpawnAtTheUpkeepOfTheEighteenthTurn()
    {
        Game.StartMap();
        StoryTriggerTests.PlayToTurn(19);
        Assert.Equal(1, Game.Sector("Sector03").EnemiesInSector.GetAllMonsters().Count(m => m.MonsterLogic is RaiderMonster));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void HarmlessMistakesGetTheGamesOwnAnswer()
    {
        StartNewGame();
        // F9 with no quicksave leaves the game at turn 1.
        Game.Run("key F9", "frames 5");
        Assert.Equal(1, GM.CurrentTurn);

        CharacterStateInternal idle = (CharacterStateInternal)GM.GetPeopleList().First();
        ((HotspotInternal)idle.Location).RemoveCharacterFromTasks(idle);
        // One character is left without a task, so Return shows the idle warning. The phase stays
        // PlayerActions and no autosave is written.
        Game.Run("key Return", "frames 5");

        Assert.Contains(Text.Get("IdleCharactersText").Translate(), Shown());
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
        Assert.False(File.Exists(SaveFile("AutoSave")));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SavesInSlotsQuicksaveAndAutosaveLoadBackTheirGameAndASlotCanBeDeleted()
    {
        StartNewGame();
        var names = GM.GetPeopleList().Select(c => c.CharacterInfo.FullName.Translate()).ToList();
        // The new-save entry writes slot "1", and F5 writes the quicksave.
        Game.Run("key Escape", "frames 2", "click Save Game", "send \"Panel/New Save Game/SaveGameButton\" OnClickLoadGameButton", "frames 2");
        Game.Run("key F5", "frames 2", "key Return", "frames 2");
        Assert.True(File.Exists(SaveFile("1")));
        Assert.True(File.Exists(SaveFile("QuickSave")));
        Game.Run("key Return", "frames 100");
        // Two presses of Return have ended turn 1, so the game is now at turn 2.
        Assert.Equal(2, GM.CurrentTurn);

        // Saving onto slot 1's entry at turn 2 asks for confirmation before overwriting, and Yes
        // gives it.
        Game.Run("key Escape", "frames 2", "click Save Game", "send \"Panel/SC.save.1.xml/SaveGameButton\" OnClickLoadGameButton", "click Yes", "frames 2");
        Game.Run("key F9", "frames 30");
        Assert.Equal(1, GM.CurrentTurn);
        // F9 loads the turn-1 quicksave with its 500 food.
        Assert.Equal(500, GM.CurrentFoodDisplay);

        Game.Run("key Escape", "frames 2", "click Load Game", "send \"Panel/SC.save.1.xml/SaveGameButton\" OnClickLoadGameButton", "frames 30");
        Assert.Equal(2, GM.CurrentTurn);
        // Loading slot 1 brings back turn 2 and its 494 food, the three people in Sector01 and
        // their names in the same order.
        Assert.Equal(494, GM.CurrentFoodDisplay);
        Assert.Equal(3, GM.PeopleCount);
        Assert.All(GM.GetPeopleList(), c => Assert.Equal("Sector01", ((CharacterStateInternal)c).Location.name));
        Assert.Equal(names, GM.GetPeopleList().Select(c => c.CharacterInfo.FullName.Translate()));

        Game.Run("key Escape", "frames 2", "click Load Game", "send \"Panel/SC.save.AutoSave.xml/SaveGameButton\" OnClickLoadGameButton", "frames 30");
        Assert.Equal(1, GM.CurrentTurn);

        // The delete button asks "Delete Save file 1?". Yes removes the file and its line from the
        // load list.
        Game.Run("key Escape", "frames 2", "click Load Game", "send \"Panel/SC.save.1.xml/DeleteButton\" OnPointerClick");
        Assert.Contains("Delete Save file 1?", Shown());
        Game.Run("click Yes");
        Assert.False(File.Exists(SaveFile("1")));
        Assert.DoesNotContain(Shown(), line => line.StartsWith("Save Game 1 "));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RestartingTheTutorialMapStartsItAfresh()
    {
        StartNewGame();
        Game.Run("key Return", "frames 100");
        Assert.Equal(2, GM.CurrentTurn);

        // Restarting the tutorial puts it back at turn 1 with 500 food.
        Game.Run("key Escape", "frames 2", "click Restart Map", "click Yes", "frames 40");

        Assert.Equal(MapLevels.Level00_Tutorial, GM.CurrentMapLevel);
        Assert.Equal(1, GM.CurrentTurn);
        Assert.Equal(500, GM.CurrentFoodDisplay);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RestartingAMapLoadsItsCheckpointFromTheEndOfThePreviousMap()
    {
        StartNewGame();
        // With cheats on, V moves the game to the next map through the transition screen, and Next
        // continues to Level01.
        Game.Run("key C LeftShift E", "key V", "frames 60", "send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 60");
        Assert.Equal(MapLevels.Level01, GM.CurrentMapLevel);
        Game.Sector("Sector02").EnemiesInSector.Clear();
        Game.ReadDialogs();
        Game.Run("frames 1", "key Return", "frames 100");
        Assert.Equal(2, GM.CurrentTurn);

        // Restarting Level01 goes through the transition again, and Next brings back turn 1 with
        // the 5 people of its checkpoint.
        Game.Run("key Escape", "frames 2", "click Restart Map", "click Yes", "frames 60");
        Assert.True(ScenesTransitions.IsInTransition);
        Game.Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 60");

        Assert.Equal(MapLevels.Level01, GM.CurrentMapLevel);
        Assert.Equal(1, GM.CurrentTurn);
        Assert.Equal(5, GM.PeopleCount);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OptionsAreSavedToPlayerConfigsAndReadBackAtTheNextStart()
    {
        Game.StartToMainMenu();
        // Master goes to 50 and music to 100. Two resolutions are clicked one after the other, and
        // Full Screen is clicked twice. Back writes the config file.
        Game.Run("click Options", "slide \"Sound Sliders/MasterVolumeGroup/Slider\" 50", "slide \"Sound Sliders/MusicVolumeGroup/Slider\" 100");
        Game.Run("click 1920 x 1080", "click 1600 x 900", "click Full Screen", "click Full Screen", "click Back");
        string folder = Application.persistentDataPath;
        string file = Path.Combine(folder, Init.ConfigDataFile);
        Assert.True(File.Exists(file));

        // a new process starts with the defaults of its statics
        GeneralConfig.MasterVolume = GeneralConfig.MusicVolume = GeneralConfig.SoundFXVolume = 0f;
        GeneralConfig.IsFullScreen = false;
        Game.StartToMainMenu(folder);

        // Each expected value is read back from the file by the new start, since the statics were
        // zeroed before it.
        Assert.Equal(0.5f, GeneralConfig.MasterVolume);
        Assert.Equal(0.5f, GeneralConfig.MusicVolume);
        Assert.Equal(0.5f * 0.75f / 0.8f, GeneralConfig.SoundFXVolume, 4);
        Assert.Equal(1600, Screen.width);
        Assert.Equal(900, Screen.height);
        Assert.True(Screen.fullScreen);
        Assert.True(GeneralConfig.IsFullScreen);
        Assert.Empty(Game.Errors);

        // a damaged file: the defaults, and the options are still saved
        File.WriteAllText(file, "damaged");
        // Starting with a damaged file logs no error. Opening the options and pressing Back
        // rewrites the file.
        Game.StartToMainMenu(folder);
        Game.Run("click Options", "click Back");
        Assert.Empty(Game.Errors);
        Assert.NotEqual("damaged", File.ReadAllText(file));

        // the master volume saved at zero: at the next start the options open, and the master raised again brings the music back
        Game.Run("click Options", "slide \"Sound Sliders/MasterVolumeGroup/Slider\" 0", "click Back");
        // With the master volume saved at zero, raising it to 50 at the next start gives music 0.5
        // again.
        Game.StartToMainMenu(folder);
        Game.Run("click Options", "slide \"Sound Sliders/MasterVolumeGroup/Slider\" 50");
        Assert.Equal(0.5f, GeneralConfig.MusicVolume);
        Assert.Empty(Game.Errors);
    }

    // A zoom on a sector, as a story dialog makes one, goes on from where the camera is: when it ends before it has
    // arrived, and when another follows one drawn aside by an offset.
    [Fact]
    public void AZoomOnASectorGoesOnFromWhereTheCameraIs()
    {
        Game.StartMap();
        Runner.RunFrames(60);
        // Five frames into the zoom, the camera's x is taken as a point partway along its path.
        int handle = GM.ZoomToRoom(Game.Sector("Sector03"));
        Runner.RunFrames(5);
        float halfway = GM.CameraPosition.x;
        GM.UnzoomRoom(handle);
        Runner.RunFrames(1);
        // One frame after the unzoom, the camera is within 5 units below that point, so it moves
        // on from where it was rather than jumping.
        Assert.InRange(GM.CameraPosition.x, halfway - 5f, halfway);

        Runner.RunFrames(60);
        GM.ZoomToRoom(new ZoomInfo(Game.Sector("Sector03")) { PositionOffsetPercent = new Vector2(0.25f, 0f) });
        Runner.RunFrames(60);
        float aside = GM.CameraPosition.x;
        // The zoom to Sector02 starts from the offset position the camera had reached, staying
        // within 5 units of it after one frame.
        GM.ZoomToRoom(Game.Sector("Sector02"));
        Runner.RunFrames(1);
        Assert.InRange(GM.CameraPosition.x, aside - 5f, aside);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheCameraMovesWithKeysAndDragAndZoomsWithTheWheelWithinItsLimits()
    {
        // a map past the tutorial, whose boxes draw the camera to themselves; cheat inputs off again for the map's own limits
        Game.StartMap();
        Game.Run("key C E LeftShift", "move 960 540");
        float x = GM.CameraPosition.x;
        Game.Run("key D");
        Assert.True(GM.CameraPosition.x > x);
        // Forty more presses of D push against the edge, and the camera stops exactly at
        // limits.xMax.
        for (int i = 0; i < 40; i++)
        {
            Game.Run("key D");
        }
        Rect limits = GM.GetNavigableFloorDimensions(false);
        Assert.Equal(limits.xMax, GM.CameraPosition.x);

        // A right-button drag of 200 pixels moves the camera back inside its limit.
        Game.Run("mouse 1 down", "move 1160 540", "mouse 1 up");
        Assert.True(GM.CameraPosition.x < limits.xMax);

        Game.Run("wheel 1");
        // The wheel stops at 30 one way and 110 the other, here with 1 step and then 50 steps.
        Assert.Equal(30f, GM.CameraOrthoSize);
        Game.Run("wheel -50");
        Assert.Equal(110f, GM.CameraOrthoSize);
        Assert.Empty(Game.Errors);
    }
}
