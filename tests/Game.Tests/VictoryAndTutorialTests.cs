using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Jobs 23 and 24: victory, defeat and the next map with the characters carried over; the tutorial of Map0 and Map01.
public class VictoryAndTutorialTests
{
    static GameManager GM { get { return GameManager.Instance; } }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Runner.Execute(line, TextWriter.Null);
        }
    }

    static HotspotInternal Sector(string name)
    {
        return (HotspotInternal)HotspotFinder.Find(name);
    }

    // Sectors a map's win check names beyond the runner's placeholder, placed as the runner places its own.
    static void AddSectors(string map, params string[] names)
    {
        StandInPlayer.LevelLoaded += level =>
        {
            if (level != map)
            {
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                GameObject obj = new GameObject(names[i]);
                obj.transform.position = new Vector3(200f + i * 50f, 0f, 0f);
                obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(), new Rect(0f, 0f, 4000f, 4000f), new Vector2(0.5f, 0.5f));
                obj.AddComponent<BoxCollider2D>();
                Sector sector = obj.AddComponent<Sector>();
                sector.LinkedSectors = new List<GameObject>();
                sector.OriginalSpawn = new List<EnemySpawnInfo>();
                Hotspot hotspot = obj.AddComponent<Hotspot>();
                hotspot.LinkedObject = obj;
                hotspot.InitialState = HotspotState.Enemy;
                hotspot.TriggerNames = new List<string>();
                hotspot.SpawnerNames = new List<string>();
            }
        };
    }

    // A new game on this map through the menu's map picker (cheats on), Normal.
    static void StartMap(string map)
    {
        Run("key C E LeftShift", "click New Game", "click " + map, "click Normal", "frames 60");
    }

    // Reads the queued dialogs, going on with Enter; their texts.
    static List<string> ReadDialogs()
    {
        var shown = new List<string>();
        for (int i = 0; i < 100 && GM.NumberOfQueuedDialogs > 0; i++)
        {
            Runner.RunFrames(1);
            DialogScreen dialog = GM.GetStoryDialog();
            if (dialog == null)
            {
                break;
            }
            shown.Add(dialog.Text.Translate());
            Run("key Return");
        }
        return shown;
    }

    // Ends the turn with the dashboard's button, the enemies off the map so that no battle comes in between.
    static void EndTurn()
    {
        GM.VisitAllHotspotsInternal(h => h.EnemiesInSector.Clear(), true);
        Run("send HUDDashboardRoot/EndOfTurnButton OnClick", "frames 100");
    }

    static string Names(IEnumerable<ICharacterState> people)
    {
        return string.Join(",", people.Select(c => c.CharacterInfo.FullName.Translate()));
    }

    static ICharacterState Find(Type type)
    {
        return GM.FindCharacterByType(type);
    }

    const string Selection = "UIRootCharacterSelectionScreen/ClipPanel/";

    [Fact]
    public void WinningMap01GoesThroughTheTransitionAndSelectionToMap02WithTheChosenCharacters()
    {
        Game.StartToMainMenu();
        string[] city = { "GenericSectorCity07", "GenericSectorCity08", "GenericSectorCity09", "GenericSectorCity10", "GenericSectorCity11", "GenericSectorCity12" };
        AddSectors("Map1", city);
        StartMap("Map1");
        ReadDialogs();
        // three recruits, as the tavern adds them
        var recruits = new List<ICharacterState>();
        for (int i = 0; i < 3; i++)
        {
            recruits.Add(GameState.Instance.CreateCharacter(new GenericCharacter((GenericCharacterArchetype)i)));
            GameState.Instance.AddPerson(recruits[i], Sector("Sector01"));
        }
        foreach (string name in city.Take(5))
        {
            Sector(name).UpdateState(HotspotState.Secured);
        }
        EndTurn();
        Assert.False(NGUIVictoryScreen.Instance.IsVictorious);

        Sector("GenericSectorCity06").UpdateState(HotspotState.Secured);
        Sector("GenericSectorCity12").UpdateState(HotspotState.Secured);
        EndTurn();
        Assert.Contains(Text.Get("Map01StoryEnding040").Translate(), ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsVictorious);

        Run("send VictoryScreenUIRoot/ContinueButton OnClick", "frames 60");
        Assert.Equal(MapLevels.Level02, GM.CurrentMapLevel);
        Assert.True(HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/EndOfLevel1").gameObject.activeSelf);
        Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 10");
        Assert.True(NGUICharactersSelectionScreen.Instance.IsUIOpened);
        var script = NGUICharactersSelectionScreen.Instance.script;
        // Map02 takes its five heroes and two more: the heroes are chosen already, the first recruit is shown
        Assert.Equal("Leoric,Cecaelia,Micah,Meregan,Eldrich", Names(script.GetTransferedCharactersList()));
        UIButton start = GameObject.Find(Selection + "StartButton").GetComponent<UIButton>();
        Assert.False(start.isEnabled);
        const string Menu = Selection + "CharacterScreenMenu/";
        Func<string> shown = () => GameObject.Find(Menu + "NameLabel").GetComponent<UILabel>().text;
        Assert.Equal(recruits[2].CharacterInfo.FullName.Translate(), shown());
        // the arrows go round the recruits, past the heroes; Select adds the one shown
        Run("send " + Menu + "RightArrow OnClick");
        Assert.Equal(recruits[0].CharacterInfo.FullName.Translate(), shown());
        Run("send " + Menu + "ButtonSelect OnClick", "send " + Menu + "RightArrow OnClick", "send " + Menu + "ButtonSelect OnClick");
        Assert.Equal("Remove", GameObject.Find(Menu + "ButtonSelect/Label").GetComponent<UILabel>().text);
        // a click on a chosen character's portrait shows that character
        GameObject portrait = GameObject.Find(Selection + "SelectionList").GetComponentsInChildren<CharacterSelectionScreenPortraitButton>()
            .First(p => p.shownCharacter == recruits[0]).gameObject;
        portrait.SendMessage("OnClick");
        Assert.Equal(recruits[0].CharacterInfo.FullName.Translate(), shown());
        Run("frames 1");
        Assert.True(start.isEnabled);

        Run("send " + Selection + "StartButton OnClick", "frames 30");
        Assert.Equal(1, GM.CurrentTurn);
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
        Assert.Equal(7, GM.PeopleCount);
        Assert.Contains(recruits[0], GM.GetPeopleList());
        Assert.Contains(recruits[1], GM.GetPeopleList());
        Assert.DoesNotContain(recruits[2], GM.GetPeopleList());
        Assert.Empty(Game.Errors);
    }

    // Micah, a hero, is left with no HP after a battle: he dies at the upkeep, and once his death is read the map is lost.
    static void LoseMap0ByAHerosDeath()
    {
        Game.StartToMainMenu();
        Run("click New Game", "click Normal", "frames 40");
        ((CharacterStateInternal)Find(typeof(MicahCharacter))).CurrentHP = 0;
        EndTurn();
        Assert.False(NGUIVictoryScreen.Instance.IsDefeated);
        Assert.Contains(Text.Get("CharacterDeathText", "Micah").Translate(), ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
        Assert.False(GameObject.Find("VictoryScreenUIRoot/ContinueButton").activeSelf);
    }

    [Theory]
    [InlineData(AutoButtonType.MainMenu)]
    [InlineData(AutoButtonType.RestartLevel)]
    [InlineData(AutoButtonType.LoadAutosave)]
    public void TheDefeatScreensButtonsGoToTheMenuRestartTheMapOrLoadTheAutosave(AutoButtonType button)
    {
        LoseMap0ByAHerosDeath();
        Run("send VictoryScreenUIRoot/Defeat_screen/" + button + " OnClick", "frames 40");
        Assert.False(NGUIVictoryScreen.Instance.IsUIOpened);
        if (button == AutoButtonType.MainMenu)
        {
            Assert.False(GM.GameStarted);
            Assert.True(GM.ShouldShowMainMenuUI);
        }
        else
        {
            // the restart starts the map afresh; the autosave, made as the turn ended, still has Micah
            Assert.True(GM.GameStarted);
            Assert.Equal(1, GM.CurrentTurn);
            Assert.Equal(3, GM.PeopleCount);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithNoPeopleLeftTheMapIsLostAtTheEndOfTheTurn()
    {
        Game.StartToMainMenu();
        Run("click New Game", "click Normal", "frames 40");
        foreach (ICharacterState character in GM.GetPeopleList().ToList())
        {
            GM.RemovePerson(character);
        }
        Assert.False(NGUIVictoryScreen.Instance.IsDefeated);
        EndTurn();
        Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WinningMap07EndsWithTheVideoTheCreditsAndTheMenu()
    {
        Game.StartToMainMenu();
        AddSectors("Map7", "Sector21", "Sector47", "Sector61");
        StartMap("Map7");
        ReadDialogs();
        foreach (string name in new[] { "Sector15", "Sector21", "Sector47", "Sector61" })
        {
            Sector(name).UpdateState(HotspotState.Secured);
        }
        ReadDialogs();
        EndTurn();
        Assert.Contains(Text.Get("Map07StoryEnding110").Translate(), ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsVictorious);

        Run("send VictoryScreenUIRoot/ContinueButton OnClick", "frames 2");
        Assert.False(GM.GameStarted);
        Assert.True(CreditsRoll.Opened);
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains(Text.Get("HighlandsCredits").Translate().Split('\n')[0]));
        Run("key Escape", "frames 2");
        Assert.False(CreditsRoll.Opened);
        Assert.True(GM.ShouldShowMainMenuUI);
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains("New Game"));
        // the victory screen stays under the menu until the next game starts
        Run("click New Game", "click Map0", "click Normal", "frames 60");
        Assert.Equal(MapLevels.Level00_Tutorial, GM.CurrentMapLevel);
        Assert.True(GM.GameStarted);
        Assert.False(NGUIVictoryScreen.Instance.IsUIOpened);
        Assert.Empty(Game.Errors);
    }

    static TutorialSequence Step { get { return (TutorialSequence)(int)GM.GetData("TUTORIAL_SEQUENCE", 0); } }

    // Triggers on the runner's sectors of this map, as the map's scene holds them.
    static void AddTriggers(string map, params (string Sector, string Trigger)[] triggers)
    {
        StandInPlayer.LevelLoaded += level =>
        {
            foreach (var (sector, trigger) in triggers.Where(t => level == map))
            {
                GameObject.Find(sector).GetComponent<Hotspot>().TriggerNames.Add(trigger);
            }
        };
    }

    static GameObject Token(ICharacterState c)
    {
        return UnityEngine.Object.FindObjectsOfType<CharacterToken>().First(t => t.Character == c && !t.HasBeenDestroyed).gameObject;
    }

    static void ClickOn(GameObject target)
    {
        StandInPlayer.PointAt(target);
        Run("frames 10", "mouse 0 click");
    }

    static HUDBattleScreen Battle { get { return HUDGeneral.RootGameObject.GetComponent<HUDBattleScreen>(); } }

    // The tutorial box of this step is shown; a click on its text goes on to the next step.
    static void ClickBox(string box)
    {
        Assert.True(GameObject.Find("TextTutoRoot/" + box).activeSelf, box);
        Run("send TextTutoRoot/" + box + "/TextBox OnPress true");
    }

    [Fact]
    public void TheTutorialStepsFromSelectingCecaeliaThroughHerFirstBattleToThePressure()
    {
        Game.StartToMainMenu();
        AddTriggers("Map0", ("Sector01", "Map0StoryPreamble"), ("Sector02", "Map0StoryMulti"));
        Run("click New Game", "click Normal", "frames 40");
        ReadDialogs();
        Assert.Equal(TutorialSequence.Tutorial_Select_Cece, Step);
        Assert.True(GameObject.Find("TextTutoRoot/Tutorial_Select_01").activeSelf);
        Assert.False(HUDGeneral.CanEndTurn);

        // only Cecaelia can be chosen
        ClickOn(Token(Find(typeof(MicahCharacter))));
        Assert.Empty(CharacterTokenSelector.Instance.GetSelectedCharacters());
        ClickOn(Token(Find(typeof(CecaeliaCharacter))));
        Run("frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Select_Sector, Step);
        StandInPlayer.PointAt(Token(Find(typeof(CecaeliaCharacter))));
        Run("frames 10", "mouse 0 down", "point Sector02", "frames 1", "mouse 0 up", "frames 2");
        Assert.Equal(TutorialSequence.Tutorial_End_Turn1, Step);
        Assert.True(HUDGeneral.CanEndTurn);
        // from here on the others can be chosen too: they join her
        foreach (Type hero in new[] { typeof(LeoricCharacter), typeof(MicahCharacter) })
        {
            ClickOn(Token(Find(hero)));
            StandInPlayer.PointAt(Token(Find(hero)));
            Run("frames 10", "mouse 0 down", "point Sector02", "frames 1", "mouse 0 up", "frames 2");
        }
        Assert.Equal(3, Sector("Sector02").GetAllCharacters().Count);

        Run("send HUDDashboardRoot/EndOfTurnButton OnClick");
        for (int i = 0; i < 300 && Battle == null; i++)
        {
            Run("frames 1");
        }
        Run("frames 2");
        Assert.Equal(TutorialSequence.Tutorial_FirstCombat1, Step);
        Assert.False(TutorialManager.WithdrawButtonEnabled);
        foreach (string box in new[] { "Tutorial_Combat_01", "Tutorial_Combat_02", "Tutorial_Combat_03", "Tutorial_Combat_04", "Tutorial_Combat_05" })
        {
            Assert.True(HUDGeneral.IsModalWindowOpened);
            ClickBox(box);
        }
        Assert.Equal(TutorialSequence.Tutorial_Break1, Step);
        var battle = Battle.GetOngoingBattle();
        for (int i = 0; i < 20 && !battle.HasEnded(); i++)
        {
            Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        }
        Assert.Equal(BattleOutcome.Won, battle.InternalState.FinalOutcome);
        Run("send \"BattleScreen UI Root/Panel/WINBorder/CloseButton\" OnClick", "frames 100");
        Assert.Contains(Text.Get("Map0StoryMulti030").Translate(), ReadDialogs());
        Assert.Equal(TutorialSequence.Tutorial_Pressure1, Step);
        ClickBox("Tutorial_Pressure_01");
        Assert.Equal(TutorialSequence.Tutorial_Pressure3, Step);
        Assert.False(HUDGeneral.CanEndTurn);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void Map01sRallyTutorialStartsWhenItsSectorIsTakenAndEndsWithTheTurnOnceARallyIsSet()
    {
        Game.StartToMainMenu();
        AddTriggers("Map1", ("Sector02", "Map01TutorialRally"));
        StartMap("Map1");
        ReadDialogs();
        Assert.Equal(TutorialSequence.Toturial_Not_Started, Step);
        ICharacterState cecaelia = Find(typeof(CecaeliaCharacter));

        Sector("Sector02").UpdateState(HotspotState.Secured);
        Run("frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_01, Step);
        Assert.Same(Sector("Sector02"), cecaelia.GetLocation());
        Assert.True(HUDGeneral.IsModalWindowOpened);
        ClickBox("Tutorial_Map01_Rally_01");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_02, Step);
        Assert.False(HUDGeneral.IsModalWindowOpened);

        // the rally through the task wheel, Cecaelia dropped on her own sector
        ClickOn(Token(cecaelia));
        var spot = new GameObject("DropSpot");
        spot.transform.position = Sector("Sector02").transform.position + new Vector3(0, 15);
        StandInPlayer.PointAt(Token(cecaelia));
        Run("frames 10", "mouse 0 down", "point DropSpot", "frames 1", "mouse 0 up", "frames 2");
        var tasks = Sector("Sector02").GetAvailableTasks(new List<ICharacterState> { cecaelia }).ToList();
        var wheel = UnityEngine.Object.FindObjectsOfType<AvailableActionsPopup.TaskWheelAction>();
        StandInPlayer.PointAt(wheel[tasks.FindIndex(t => t is GainSectorWithLeadershipMapTask)].gameObject);
        Run("mouse 0 click", "frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_03, Step);
        ClickBox("Tutorial_Map01_Rally_03");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_04, Step);

        EndTurn();
        Assert.Equal(TutorialSequence.Seq999_TutorialEnded, Step);
        Assert.Empty(Game.Errors);
    }

    // Map0's last battle ends with the boss trigger's WinMap: no victory screen, the transition to Map1 and its heroes,
    // with no character selection.
    [Fact]
    public void Map0IsWonWithoutTheVictoryScreenAndGoesStraightToMap01()
    {
        Game.StartToMainMenu();
        Run("click New Game", "click Normal", "frames 40");
        ReadDialogs();
        GameState.Instance.WinMap();
        Run("frames 60");
        Assert.False(NGUIVictoryScreen.Instance.IsUIOpened);
        Assert.Equal(MapLevels.Level01, GM.CurrentMapLevel);
        Assert.True(HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/EndOfLevel0").gameObject.activeSelf);
        Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 30");
        Assert.False(NGUICharactersSelectionScreen.Instance.IsUIOpened);
        Assert.Equal(5, GM.PeopleCount);
        Assert.Empty(Game.Errors);
    }
}
