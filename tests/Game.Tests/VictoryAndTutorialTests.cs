using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Jobs 23 and 24: victory, defeat and the next map with the characters carried over; the tutorial of Map0 and Map01.
public class VictoryAndTutorialTests
{
    static GameManager GM { get { return GameManager.Instance; } }

    /// <summary>
    /// The names are joined with a bare comma and no spaces, which is the form the expected string
    /// is written in.
    /// </summary>
    static string Names(IEnumerable<ICharacterState> people)
    {
        return string.Join(",", people.Select(c => c.CharacterInfo.FullName.Translate()));
    }

    static ICharacterState Find(Type type)
    {
        return GM.FindCharacterByType(type);
    }

    /// <summary>
    /// The prefix ends in a slash so that child paths can be appended directly.
    /// </summary>
    const string Selection = "UIRootCharacterSelectionScreen/ClipPanel/";

    [Fact]
    public void WinningMap01GoesThroughTheTransitionAndSelectionToMap02WithTheChosenCharacters()
    {
        string[] city = { "GenericSectorCity07", "GenericSectorCity08", "GenericSectorCity09", "GenericSectorCity10", "GenericSectorCity11", "GenericSectorCity12" };
        Game.StartMap("Map1");
        // the intro read, and the camera back from its zoom with the dashboard
        Game.ReadDialogs();
        Game.Run("frames 30");
        // three recruits, as the tavern adds them
        var recruits = new List<ICharacterState>();
        // (GenericCharacterArchetype)i gives one recruit for each of the archetypes numbered 0, 1
        // and 2.
        for (int i = 0; i < 3; i++)
        {
            recruits.Add(GameState.Instance.CreateCharacter(new GenericCharacter((GenericCharacterArchetype)i)));
            GameState.Instance.AddPerson(recruits[i], Game.Sector("Sector01"));
        }
        // Only five of the six listed sectors are secured here (07 to 11). The city is still
        // incomplete, so the first EndTurn must not win; 06 and 12 come next.
        foreach (string name in city.Take(5))
        {
            Game.Sector(name).UpdateState(HotspotState.Secured);
        }
        Game.EndTurn();
        Assert.False(NGUIVictoryScreen.Instance.IsVictorious);

        Game.Sector("GenericSectorCity06").UpdateState(HotspotState.Secured);
        Game.Sector("GenericSectorCity12").UpdateState(HotspotState.Secured);
        Game.EndTurn();
        // The ending dialog is read before IsVictorious is checked, because the victory screen
        // only counts once the story text has been read. The defeat check at the upkeep below
        // follows the same order.
        Assert.Contains(Text.Get("Map01StoryEnding040").Translate(), Game.ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsVictorious);

        Game.Run("send VictoryScreenUIRoot/ContinueButton OnClick", "frames 60");
        Assert.Equal(MapLevels.Level02, GM.CurrentMapLevel);
        Assert.True(HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/EndOfLevel1").gameObject.activeSelf);
        Game.Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 10");
        Assert.True(NGUICharactersSelectionScreen.Instance.IsUIOpened);
        var script = NGUICharactersSelectionScreen.Instance.script;
        // Map02 takes its five heroes and two more: the heroes are chosen already, the last recruit is shown
        Assert.Equal("Leoric,Cecaelia,Micah,Meregan,Eldrich", Names(script.GetTransferedCharactersList()));
        UIButton start = GameObject.Find(Selection + "StartButton").GetComponent<UIButton>();
        // The start button is disabled while only the five heroes are chosen, since Map02 needs
        // two more.
        Assert.False(start.isEnabled);
        const string Menu = Selection + "CharacterScreenMenu/";
        Func<string> shown = () => GameObject.Find(Menu + "NameLabel").GetComponent<UILabel>().text;
        // The screen opens on the last recruit added, recruits[2].
        Assert.Equal(recruits[2].CharacterInfo.FullName.Translate(), shown());
        // the arrows go round the recruits, past the heroes; Select adds the one shown
        Game.Run("send " + Menu + "RightArrow OnClick");
        // One step right goes round from the last recruit to the first, skipping the heroes.
        Assert.Equal(recruits[0].CharacterInfo.FullName.Translate(), shown());
        // This selects recruits[0], steps to recruits[1] and selects it too.
        Game.Run("send " + Menu + "ButtonSelect OnClick", "send " + Menu + "RightArrow OnClick", "send " + Menu + "ButtonSelect OnClick");
        // The button reads Remove because the character now shown is already chosen.
        Assert.Equal("Remove", GameObject.Find(Menu + "ButtonSelect/Label").GetComponent<UILabel>().text);
        // a click on a chosen character's portrait shows that character
        GameObject portrait = GameObject.Find(Selection + "SelectionList").GetComponentsInChildren<CharacterSelectionScreenPortraitButton>()
            .First(p => p.shownCharacter == recruits[0]).gameObject;
        portrait.SendMessage("OnClick");
        Assert.Equal(recruits[0].CharacterInfo.FullName.Translate(), shown());
        // The start button's enabled state is only refreshed on a frame. It stays disabled until
        // one frame has run after the seventh character is chosen.
        Game.Run("frames 1");
        Assert.True(start.isEnabled);

        Game.Run("send " + Selection + "StartButton OnClick", "frames 30");
        Assert.Equal(1, GM.CurrentTurn);
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
        // Seven people means the five heroes plus the two recruits chosen. recruits[2] was not
        // chosen, so it is left out.
        Assert.Equal(7, GM.PeopleCount);
        Assert.Contains(recruits[0], GM.GetPeopleList());
        Assert.Contains(recruits[1], GM.GetPeopleList());
        Assert.DoesNotContain(recruits[2], GM.GetPeopleList());
        Assert.Empty(Game.Errors);
    }

    // Micah, a hero, is left with no HP after a battle: he dies at the upkeep, and once his death is read the map is lost.
    static void LoseMap0ByAHerosDeath()
    {
        Game.StartTutorial();
        ((CharacterStateInternal)Find(typeof(MicahCharacter))).CurrentHP = 0;
        Game.EndTurn();
        // The hero's death alone does not open the defeat screen. It opens only after the death
        // dialog is read, so the false check must come before ReadDialogs.
        Assert.False(NGUIVictoryScreen.Instance.IsDefeated);
        Assert.Contains(Text.Get("CharacterDeathText", "Micah").Translate(), Game.ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
        // A defeat hides the continue button, leaving only the defeat screen's own buttons.
        Assert.False(GameObject.Find("VictoryScreenUIRoot/ContinueButton").activeSelf);
    }

    [Theory]
    [InlineData(AutoButtonType.MainMenu)]
    [InlineData(AutoButtonType.RestartLevel)]
    [InlineData(AutoButtonType.LoadAutosave)]
    public void TheDefeatScreensButtonsGoToTheMenuRestartTheMapOrLoadTheAutosave(AutoButtonType button)
    {
        LoseMap0ByAHerosDeath();
        // The enum value's name is also the name of the button's object under Defeat_screen.
        Game.Run("send VictoryScreenUIRoot/Defeat_screen/" + button + " OnClick", "frames 40");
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
            // Three people are the tutorial's starting heroes, Micah among them.
            Assert.Equal(3, GM.PeopleCount);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithNoPeopleLeftTheMapIsLostAtTheEndOfTheTurn()
    {
        Game.StartTutorial();
        // ToList copies the list, so removing people does not change the collection being looped
        // over.
        foreach (ICharacterState character in GM.GetPeopleList().ToList())
        {
            GM.RemovePerson(character);
        }
        // Having no people does not lose the map at once; the check runs only when the turn ends.
        Assert.False(NGUIVictoryScreen.Instance.IsDefeated);
        Game.EndTurn();
        Assert.True(NGUIVictoryScreen.Instance.IsDefeated);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WinningMap07EndsWithTheVideoTheCreditsAndTheMenu()
    {
        Game.StartMap("Map7");
        Game.ReadDialogs();
        foreach (string name in new[] { "Sector15", "Sector21", "Sector47", "Sector61" })
        {
            Game.Sector(name).UpdateState(HotspotState.Secured);
        }
        Game.ReadDialogs();
        Game.EndTurn();
        Assert.Contains(Text.Get("Map07StoryEnding110").Translate(), Game.ReadDialogs());
        Assert.True(NGUIVictoryScreen.Instance.IsVictorious);

        Game.Run("point VictoryScreenUIRoot/ContinueButton", "mouse 0 click", "frames 2");
        Assert.False(GM.GameStarted);
        Assert.True(CreditsRoll.Opened);
        // Only the first line of the credits text is searched for on the screen.
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains(Text.Get("HighlandsCredits").Translate().Split('\n')[0]));
        Game.Run("key Escape", "frames 2");
        Assert.False(CreditsRoll.Opened);
        Assert.True(GM.ShouldShowMainMenuUI);
        Assert.Contains(StandInPlayer.ScreenLines(), line => line.Contains("New Game"));
        // the victory screen stays under the menu until the next game starts
        Game.Run("click New Game", "click Map0", "click Normal", "frames 60");
        Assert.Equal(MapLevels.Level00_Tutorial, GM.CurrentMapLevel);
        Assert.True(GM.GameStarted);
        // The victory screen is closed only once the new game has started.
        Assert.False(NGUIVictoryScreen.Instance.IsUIOpened);
        Assert.Empty(Game.Errors);
    }

    // Ends the turn with Enter and plays the battle that comes until it ends, clicking the tutorial's boxes as
    // they show; closes it.
    static void FightNextBattle(params string[] boxes)
    {
        Game.EndTurnToBattle();
        foreach (string box in boxes)
        {
            // Each tutorial box comes as a modal window that has to be clicked away before the
            // fight.
            Assert.True(HUDGeneral.IsModalWindowOpened);
            ClickBox(box);
        }
        var battle = Game.Battle.GetOngoingBattle();
        // The 30-click cap keeps a battle that never ends from hanging the test. The outcome check
        // below then fails instead.
        for (int i = 0; i < 30 && !battle.HasEnded(); i++)
        {
            Game.Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        }
        Assert.Equal(BattleOutcome.Won, battle.InternalState.FinalOutcome);
        Game.Run("send \"BattleScreen UI Root/Panel/WINBorder/CloseButton\" OnClick", "frames 100");
    }

    // The tutorial box of this step is shown; a click on its text goes on to the next step.
    static void ClickBox(string box)
    {
        // The box's name is given as the message, so a failure names the box that was not shown.
        Assert.True(GameObject.Find("TextTutoRoot/" + box).activeSelf, box);
        Game.Run("send TextTutoRoot/" + box + "/TextBox OnPress true");
    }

    [Fact]
    public void TheTutorialStepsFromSelectingCecaeliaThroughBattlesHealingRecruitingAndFortifyingToItsEnd()
    {
        Game.StartToMainMenu();
        // a tutorial's second sector holds one raider, as the first
        StandInPlayer.LevelLoaded += level => GameObject.Find("Sector03").GetComponent<Sector>().OriginalSpawn[0].Amount = 1;
        // The LevelLoaded handler is attached before New Game so that it runs as Map0 loads.
        Game.Run("click New Game", "click Normal", "frames 40");
        Game.ReadDialogs();
        Assert.Equal(TutorialSequence.Tutorial_Select_Cece, Game.Step);
        Assert.True(GameObject.Find("TextTutoRoot/Tutorial_Select_01").activeSelf);
        // Ending the turn is blocked until Cecaelia has been moved.
        Assert.False(HUDGeneral.CanEndTurn);
        ICharacterState cecaelia = Find(typeof(CecaeliaCharacter)), leoric = Find(typeof(LeoricCharacter)), micah = Find(typeof(MicahCharacter));

        // only Cecaelia can be chosen
        Game.Click(Game.Token(micah));
        Assert.Empty(CharacterTokenSelector.Instance.GetSelectedCharacters());
        Game.Click(Game.Token(cecaelia));
        Game.Run("frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Select_Sector, Game.Step);
        Game.MoveTo(cecaelia, "Sector02");
        Assert.Equal(TutorialSequence.Tutorial_End_Turn1, Game.Step);
        Assert.True(HUDGeneral.CanEndTurn);
        // from here on the others can be chosen too: they join her
        Game.MoveTo(leoric, "Sector02");
        Game.MoveTo(micah, "Sector02");
        Assert.Equal(3, Game.Sector("Sector02").GetAllCharacters().Count);

        // the first battle: five boxes, one a click, then the fight; withdrawing is not offered yet
        Assert.False(TutorialManager.WithdrawButtonEnabled);
        FightNextBattle("Tutorial_Combat_01", "Tutorial_Combat_02", "Tutorial_Combat_03", "Tutorial_Combat_04", "Tutorial_Combat_05");
        Assert.Contains(Text.Get("Map0StoryMulti030").Translate(), Game.ReadDialogs());
        Assert.Equal(TutorialSequence.Tutorial_Pressure1, Game.Step);
        ClickBox("Tutorial_Pressure_01");
        // A single click moves the step from Pressure1 to Pressure3, so no box for a second step
        // is clicked.
        Assert.Equal(TutorialSequence.Tutorial_Pressure3, Game.Step);
        // Ending the turn is blocked again until the heroes are sent on to Sector03.
        Assert.False(HUDGeneral.CanEndTurn);

        // all three attack the next sector; the second battle's boxes, and its win
        foreach (ICharacterState hero in new[] { cecaelia, leoric, micah })
        {
            Game.MoveTo(hero, "Sector03");
        }
        Assert.Equal(TutorialSequence.Tutorial_End_Turn2, Game.Step);
        FightNextBattle("Tutorial_Blocker_01", "Tutorial_Blocker_02");
        Assert.Contains(Text.Get("Map0StoryMeregan060").Translate(), Game.ReadDialogs());

        // Meregan joins: her healing, chosen then set to heal, and the turn ends on the objectives
        Assert.Equal(TutorialSequence.Tutorial_Healing1, Game.Step);
        ClickBox("Tutorial_Healing_01");
        ClickBox("Tutorial_Healing_02");
        // The same applies here: two clicks go from Healing1 to Healing4.
        Assert.Equal(TutorialSequence.Tutorial_Healing4, Game.Step);
        ICharacterState meregan = Find(typeof(MereganCharacter));
        Game.ThroughTheWheel(typeof(MedicMapTask), meregan);
        Assert.Equal(TutorialSequence.Tutorial_EndTurn4, Game.Step);
        Game.EndTurn();
        Assert.Contains(Text.Get("Map0StoryObjectives070").Translate(), Game.ReadDialogs());
        Assert.Equal(TutorialSequence.Tutorial_Break3_Until_Tavern, Game.Step);

        // the tavern's sector taken: recruiting, the tavern opened, its first level chosen again, the screen closed
        Game.Sector("TavernSector").UpdateState(HotspotState.Secured);
        Assert.Contains(Text.Get("Map0StoryTavern040").Translate(), Game.ReadDialogs());
        Assert.Equal(TutorialSequence.Tutorial_Recruiting1, Game.Step);
        ClickBox("Tutorial_Recruiting_01");
        Game.Run("point Sector01/Tavern", "frames 2", "mouse 0 click", "frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Recruiting3, Game.Step);
        ClickBox("Tutorial_Recruiting_03");
        Assert.Equal(TutorialSequence.Tutorial_Recruiting4, Game.Step);
        // Ending the turn stays blocked while the recruitment screen waits for a level to be
        // chosen.
        Assert.False(HUDGeneral.CanEndTurn);
        Game.Run("send UIRootRecruitementScreen/ClipPanel/LevelSelection/Level1 OnClick", "frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Recruiting5, Game.Step);
        Game.Run("send UIRootRecruitementScreen/ClipPanel/CloseButton OnClick", "frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Break4_Until_Fortify, Game.Step);

        // the fortifications: Micah fortifies, and the tutorial ends with the turn
        Game.Sector("FortifySector").UpdateState(HotspotState.Secured);
        Assert.Equal(TutorialSequence.Tutorial_Fortify1, Game.Step);
        ClickBox("Tutorial_Fortifications_01");
        Game.ThroughTheWheel(typeof(FortifyMapTask), micah);
        Assert.Equal(TutorialSequence.Tutorial_Fortify3, Game.Step);
        ClickBox("Tutorial_Fortifications_03");
        Assert.Equal(TutorialSequence.Tutorial_Fortify4, Game.Step);
        // no one is wounded any more: the healers (Meregan, and Leoric, still selected as she was chosen) go back to
        // guarding, else the turn would not end
        Game.ThroughTheWheel(typeof(GarrisonMapTask), meregan, leoric);
        Game.EndTurn();
        Assert.Equal(TutorialSequence.Seq999_TutorialEnded, Game.Step);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void Map01sRallyTutorialStartsWhenItsSectorIsTakenAndEndsWithTheTurnOnceARallyIsSet()
    {
        Game.StartMap("Map1");
        Game.ReadDialogs();
        Assert.Equal(TutorialSequence.Toturial_Not_Started, Game.Step);
        ICharacterState cecaelia = Find(typeof(CecaeliaCharacter));

        Game.Sector("Sector02").UpdateState(HotspotState.Secured);
        Game.Run("frames 2");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_01, Game.Step);
        // the step is taken once, not again at every frame while its box waits for the click
        Assert.Single(Game.Logged, line => line == "ADVANCING TUTORIAL: Tutorial_Map01_Rally_01");
        // Securing the sector does not move Cecaelia; she is still in Sector02 when the box shows.
        Assert.Same(Game.Sector("Sector02"), cecaelia.GetLocation());
        Assert.True(HUDGeneral.IsModalWindowOpened);
        ClickBox("Tutorial_Map01_Rally_01");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_02, Game.Step);
        // Clicking the box closes its modal window.
        Assert.False(HUDGeneral.IsModalWindowOpened);

        Game.ThroughTheWheel(typeof(GainSectorWithLeadershipMapTask), cecaelia);
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_03, Game.Step);
        ClickBox("Tutorial_Map01_Rally_03");
        Assert.Equal(TutorialSequence.Tutorial_Map01_Rally_04, Game.Step);

        Game.EndTurn();
        Assert.Equal(TutorialSequence.Seq999_TutorialEnded, Game.Step);
        Assert.Empty(Game.Errors);
    }

    // Map0's last battle, at Sector 11, waits for the Father; once fought it ends the map whatever its outcome: no victory screen,
    // the transition to Map1 and its heroes, with no character selection.
    [Fact]
    public void Map0sLastBattleWithTheFatherGoesStraightToMap01WithoutTheVictoryScreen()
    {
        Game.StartToMainMenu();
        // This is set before New Game, like the handler in the tutorial test, so that it is in
        // place when Map0 loads.
        Game.Run("trigger \"Sector 11\" Map0StoryBoss");
        Game.Run("click New Game", "click Normal", "frames 40");
        Game.ReadDialogs();
        Game.Run("frames 30");
        // the tutorial played to its end, as the test above plays it
        TutorialManager.AdvanceTutorial(TutorialSequence.Seq999_TutorialEnded);
        // the Father has joined, as Map0StoryGate adds him, but stays behind: the battle waits for him
        ICharacterState father = GameState.Instance.CreateCharacter(new FatherCharacter());
        GameState.Instance.AddPerson(father, Game.Sector("Sector01"));
        Action<ICharacterState> toSector11 = person =>
        {
            GM.TeleportPerson(person, Game.Sector("Sector 11"));
            Game.Sector("Sector 11").AddCharacterToTask(typeof(AttackMapTask), person, false);
        };
        // Everyone but the Father is sent first, so the first end of turn finds him missing.
        foreach (ICharacterState person in GM.GetPeopleList().Where(p => p != father).ToList())
        {
            toSector11(person);
        }
        Game.Run("send HUDDashboardRoot/EndOfTurnButton OnClick", "frames 2");
        // Ending the turn while the Father stays behind gives exactly this one dialog and leaves
        // the phase at PlayerActions.
        Assert.Equal(new[] { Text.Get("TutorialCannotGoWithoutFatherText").Translate() }, Game.ReadDialogs());
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);

        toSector11(father);
        Game.Run("frames 5", "send HUDDashboardRoot/EndOfTurnButton OnClick", "frames 2");
        Assert.Contains(Text.Get("Map0StoryEnding050").Translate(), Game.ReadDialogs());
        // Game.Battle stays null until the battle scene has started after the ending dialog. Up to
        // 300 single frames are run while waiting for it.
        for (int i = 0; i < 300 && Game.Battle == null; i++)
        {
            Game.Run("frames 1");
        }
        var battle = Game.Battle.GetOngoingBattle();
        // Sector 11 holds exactly one IvarDemeryon, which marks it as the last battle.
        Assert.Equal(1, Game.Sector("Sector 11").EnemiesInSector.Count(typeof(IvarDemeryon)));
        for (int i = 0; i < 100 && !battle.HasEnded(); i++)
        {
            Game.Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 20");
        }
        // The close button lives under a WIN or a LOSE border depending on the outcome. The path
        // is built from the outcome so the test passes either way, since the map ends whatever
        // happens.
        Game.Run("send \"BattleScreen UI Root/Panel/" + (battle.InternalState.FinalOutcome == BattleOutcome.Won ? "WIN" : "LOSE") + "Border/CloseButton\" OnClick", "frames 60");

        Assert.False(NGUIVictoryScreen.Instance.IsUIOpened);
        Assert.Equal(MapLevels.Level01, GM.CurrentMapLevel);
        Assert.True(HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/EndOfLevel0").gameObject.activeSelf);
        Game.Run("send TransitionScreenUIRoot/TransitionPanel/Next OnClick", "frames 30");
        Assert.False(NGUICharactersSelectionScreen.Instance.IsUIOpened);
        Assert.Equal(TurnPhase.PlayerActions, GM.CurrentTurnPhase);
        // Five people are Map1's heroes, carried over with no selection screen.
        Assert.Equal(5, GM.PeopleCount);
        Assert.Empty(Game.Errors);
    }
}
