using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Jobs on the map (JOBS.md 12, 13, 15-19, 26), started as the menu starts a new game on the runner's placeholder map.
public class MapJobsTests
{
    // New game through the main menu as a player starts one on another map: cheats on (C, Shift+E), New Game, the
    // map picker's Map6, Normal. Map6 starts with nine characters in Sector01, next to the enemies of Sector02.
    static void StartMap()
    {
        Game.StartToMainMenu();
        Run("key C E LeftShift", "click New Game", "click Map6", "click Normal", "frames 60");
        Assert.Equal(MapLevels.Level06, GameManager.Instance.CurrentMapLevel);
    }

    static string Run(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var l in lines) Runner.Execute(l, w);
        return w.ToString();
    }

    static HotspotInternal Hotspot(string sector) => GameObject.Find(sector).GetComponent<HotspotInternal>();
    static List<CharacterStateInternal> People => GameManager.Instance.GetPeopleList().Cast<CharacterStateInternal>().ToList();
    static List<CharacterStateInternal> Selected => CharacterTokenSelector.Instance.GetSelectedCharacters().ToList();
    static GameObject Token(ICharacterState c) => UnityEngine.Object.FindObjectsOfType<CharacterToken>().First(t => t.Character == c && !t.HasBeenDestroyed).gameObject;

    static string Click(GameObject go, string keys = "")
    {
        StandInPlayer.PointAt(go);
        return Run("frames 10", "mouse 0 click " + keys);
    }

    static void Drag(GameObject from, string toPath)
    {
        StandInPlayer.PointAt(from);
        Run("frames 10", "mouse 0 down", "point " + toPath, "frames 1", "mouse 0 up", "frames 1");
    }

    static List<CharacterStateInternal> Box(Vector3 from, Vector3 to)
    {
        var a = new GameObject("BoxCornerA"); a.transform.position = from;
        var b = new GameObject("BoxCornerB"); b.transform.position = to;
        Run("point BoxCornerA", "frames 1", "mouse 0 down", "point BoxCornerB", "frames 1", "mouse 0 up", "frames 1");
        return Selected;
    }

    [Fact]
    public void SelectWithClickShiftCtrlAndBoxThenMoveGivesTheDefaultTask()
    {
        StartMap();
        var p = People;
        Click(Token(p[0]));
        Assert.Equal(new[] { p[0] }, Selected);
        Click(Token(p[1]), "LeftShift");
        Assert.Equal(new[] { p[0], p[1] }.ToHashSet(), Selected.ToHashSet());
        Click(Token(p[0]), "LeftControl");
        Assert.Equal(new[] { p[1] }, Selected);
        Drag(Token(p[1]), "Sector02");
        Assert.Equal("Sector02", ((HotspotInternal)p[1].GetLocation()).name);
        Assert.IsType<AttackMapTask>(Hotspot("Sector02").GetTaskForCharacter(p[1]));

        // a box from left of Sector01 to its centre selects the tokens on its left half; they all go to Sector02
        var boxed = Box(new Vector3(-15, 5), new Vector3(0, -5));
        Assert.InRange(boxed.Count, 2, 6);
        Drag(Token(boxed[0]), "Sector02");
        Assert.All(boxed, c => Assert.IsType<AttackMapTask>(Hotspot("Sector02").GetTaskForCharacter(c)));

        Click(Token(p[1]));
        Drag(Token(p[1]), "Sector01");
        Assert.IsType<GarrisonMapTask>(Hotspot("Sector01").GetTaskForCharacter(p[1]));
        Assert.Empty(Game.Errors);
    }

    // Selects the characters (click, then Shift-click), drops them back on their sector, and clicks the task in the wheel.
    static void AssignThroughTheWheel(Type taskType, params CharacterStateInternal[] people)
    {
        Click(Token(people[0]));
        foreach (var c in people.Skip(1)) Click(Token(c), "LeftShift");
        var hotspot = (HotspotInternal)people[0].GetLocation();
        var tasks = hotspot.GetAvailableTasks(people.Cast<ICharacterState>().ToList()).ToList();
        // dropped on their own sector, away from the tokens
        var spot = new GameObject("DropSpot");
        spot.transform.position = hotspot.transform.position + new Vector3(0, 15);
        Drag(Token(people[0]), "DropSpot");
        UnityEngine.Object.Destroy(spot);
        Assert.Equal(tasks.Count, UnityEngine.Object.FindObjectsOfType<AvailableActionsPopup.TaskWheelAction>().Length);
        // the wheel's entries, clones of one prefab, in the order of the tasks
        Run("point AssignationBar(Clone)/TaskAssignationToken(Clone)#" + (tasks.FindIndex(t => t.GetType() == taskType) + 1), "mouse 0 click");
        Runner.RunFrames(1);
    }

    // Ends the turn with Enter, plays the battles that come (Attack until the end, then Close) and closes the
    // reports with Enter, until the next turn's player actions.
    static int _battles;

    static string FinishTurn()
    {
        OngoingBattleState seen = null;
        _battles = 0;
        int turn = GameManager.Instance.CurrentTurn;
        var w = new StringWriter();
        Runner.Execute("key Return", w);
        for (int i = 0; i < 1000 && !(GameManager.Instance.CurrentTurn > turn && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions && !HUDGeneral.IsModalWindowOpened); i++)
        {
            var battle = Battle?.GetOngoingBattle();
            if (battle != null && battle != seen)
            {
                _battles++;
                seen = battle;
            }
            if (battle != null && battle.HasEnded() && battle.InternalState.FinalOutcome != BattleOutcome.Unknown)
                Runner.Execute("send \"BattleScreen UI Root/Panel/" + (battle.InternalState.FinalOutcome == BattleOutcome.Won ? "WIN" : "LOSE") + "Border/CloseButton\" OnClick", w);
            else if (battle != null && HUDBattleScreen.AttackButton.isEnabled)
                Runner.Execute("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", w);
            else if (battle == null && HUDGeneral.IsModalWindowOpened && i % 10 == 9)
            {
                Runner.Execute("screen", w);
                Runner.Execute("key Return", w);
            }
            Runner.RunFrames(1);
        }
        Assert.Equal(turn + 1, GameManager.Instance.CurrentTurn);
        return w.ToString();
    }

    [Fact]
    public void FortifyThroughTheWheelAddsWallHPAtUpkeep()
    {
        StartMap();
        var mechanics = People.Where(c => c.Stats.Mechanics > 0).ToArray();
        var sector = Hotspot("Sector01");
        sector.CurrentSectorHP = 0;
        AssignThroughTheWheel(typeof(FortifyMapTask), mechanics);
        Assert.All(mechanics, c => Assert.IsType<FortifyMapTask>(sector.GetTaskForCharacter(c)));
        int xp = mechanics[0].XP;
        FinishTurn();
        Assert.Equal(sector.MaxSectorHP, sector.CurrentSectorHP);
        Assert.Equal(xp + 1, mechanics[0].XP);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void GarrisonThroughTheWheelDefendsTheSectorWhenEnemiesAttack()
    {
        StartMap();
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        var sector = Hotspot("Sector01");
        AssignThroughTheWheel(typeof(FortifyMapTask), leoric);
        AssignThroughTheWheel(typeof(GarrisonMapTask), leoric);
        Assert.IsType<GarrisonMapTask>(sector.GetTaskForCharacter(leoric));
        EndTurnToBattle();
        var battle = Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Defense, battle.InternalState.BattleType);
        Assert.Contains(leoric, battle.InternalState.Allies);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void FlashFortifyRaisesWallsAndRallyAtOnceAndCosts20ScrapsAtUpkeep()
    {
        StartMap();
        var medic = People.First(c => c.CharacterLogic is MicahCharacter);
        var sector = Hotspot("Sector01");
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        AssignThroughTheWheel(typeof(FlashFortifyMapTask), medic);
        Assert.Equal(sector.MaxSectorHP, sector.CurrentSectorHP);
        Assert.Equal(Math.Min(2 * medic.Stats.Medicine, sector.LinkedSector.SectorStatResourcesMaxValue), sector.ResourcesGenerationCurrentValue);
        Assert.Equal(scraps - 20, GameManager.Instance.CurrentScrapsDisplay);
        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        // 20 spent at the upkeep, 20 set aside again as the rally is not full yet
        Assert.Equal(scraps - 40 + generated, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BombardmentCosts15ScrapsAndKeepsTheNextEnemySectorFromAttacking()
    {
        StartMap();
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        AssignThroughTheWheel(typeof(BombardmentMapTask), leoric);
        Assert.Equal(scraps - 15, GameManager.Instance.CurrentScrapsDisplay);
        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        Assert.Equal(0, _battles);
        // 15 spent at the upkeep, 15 set aside again for the next turn's bombardment
        Assert.Equal(scraps - 30 + generated, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RallyAddsTheLeadersPointsToTheSectorsRallyAtUpkeep()
    {
        StartMap();
        var leader = People.First(c => c.CharacterLogic is CecaeliaCharacter);
        var sector = Hotspot("Sector01");
        sector.ResourcesGenerationCurrentValue = 0;
        AssignThroughTheWheel(typeof(GainSectorWithLeadershipMapTask), leader);
        FinishTurn();
        Assert.Equal(Math.Min(leader.Stats.Leadership, sector.LinkedSector.SectorStatResourcesMaxValue), sector.ResourcesGenerationCurrentValue);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void MilitiaInAnEnemySectorSpends20LeadershipAndWoundsTheEnemies()
    {
        StartMap();
        var leader = People.First(c => c.CharacterLogic is CecaeliaCharacter);
        Click(Token(leader));
        Drag(Token(leader), "Sector02");
        var enemySector = Hotspot("Sector02");
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        int hp = enemySector.EnemiesInSector.GetUnrolledEnemyList().Sum(m => m.CurrentHP);
        AssignThroughTheWheel(typeof(MilitiaMapTask), leader);
        Assert.Equal(leadership - 20, GameManager.Instance.CurrentLeadershipDisplay);
        FinishTurn();
        Assert.True(enemySector.EnemiesInSector.GetUnrolledEnemyList().Sum(m => m.CurrentHP) < hp);
        Assert.Equal(HotspotState.Enemy, enemySector.State);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void MedicSpendsFoodToHealTheWoundedAtUpkeep()
    {
        StartMap();
        var medic = People.First(c => c.CharacterLogic is MicahCharacter);
        var wounded = People.First(c => c.CharacterLogic is LeoricCharacter);
        wounded.ModifyHPs(-5);
        int food = GameManager.Instance.CurrentFoodDisplay;
        AssignThroughTheWheel(typeof(MedicMapTask), medic);
        Assert.Equal(food - 5, GameManager.Instance.CurrentFoodDisplay);
        FinishTurn();
        Assert.Equal(wounded.Stats.Combat, wounded.CurrentHP);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RecruitInTheSecuredTavernSpendsLeadershipAndPlacesTheNewCharacter()
    {
        StartMap();
        int people = People.Count;
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        Run("point Sector01/Tavern", "frames 2", "mouse 0 click", "frames 2");
        Assert.True(NGUIRecruitScreen.Instance.IsUIOpened);
        Run("send \"UIRootRecruitementScreen/ClipPanel/ClassSelection/Mechanic\" OnClick");
        Run("send \"UIRootRecruitementScreen/ClipPanel/LevelSelection/Level1\" OnClick");
        int cost = GameObject.Find("UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton").GetComponent<OnConfirmRecruitCharacter>().LeadershipCost;
        string report = Run("send \"UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton\" OnClick", "frames 5", "screen");
        Assert.Contains(Text.Get("RecruitTaskSuccess").Translate(), report);
        Assert.False(NGUIRecruitScreen.Instance.IsUIOpened);
        Assert.Equal(people + 1, People.Count);
        var recruit = People.Last();
        Assert.Equal(GenericCharacterArchetype.Mechanic, recruit.CharacterInfo.Archetype);
        Assert.Equal("Sector01", ((HotspotInternal)recruit.GetLocation()).name);
        Assert.Equal(leadership - cost, GameManager.Instance.CurrentLeadershipDisplay);
        Run("key Return", "frames 2");
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutEnoughLeadershipTheRecruitButtonIsDisabledAndAClickRecruitsNoOne()
    {
        StartMap();
        GameManager.Instance.ModifyCurrentLeadership(10 - GameManager.Instance.CurrentLeadershipDisplay);
        int people = People.Count;
        Run("point Sector01/Tavern", "frames 2", "mouse 0 click", "frames 2");
        Assert.False(GameObject.Find("UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton").GetComponent<UIButton>().isEnabled);
        Run("point UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton", "mouse 0 click", "frames 2");
        Assert.True(NGUIRecruitScreen.Instance.IsUIOpened);
        Assert.Equal(people, People.Count);
        Assert.Equal(10, GameManager.Instance.CurrentLeadershipDisplay);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutEnoughScrapsTheBombardmentIsGreyedInTheWheelAndAClickAssignsNothing()
    {
        StartMap();
        GameManager.Instance.ModifyCurrentScraps(10 - GameManager.Instance.CurrentScrapsDisplay);
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        AssignThroughTheWheel(typeof(BombardmentMapTask), leoric);
        Assert.IsType<GarrisonMapTask>(Hotspot("Sector01").GetTaskForCharacter(leoric));
        Assert.Equal(10, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    static WorkshopScreenItemsListButton CraftItem(Type item) =>
        UnityEngine.Object.FindObjectsOfType<WorkshopScreenItemsListButton>().First(b => b.Item != null && b.Item.ItemLogic.GetType() == item);

    static void ClickOn(Component c)
    {
        StandInPlayer.PointAt(c.gameObject);
        Run("mouse 0 click");
    }

    // The workshop opens as the crafting task is first given, then by a click on it; the item slot lists the items
    [Fact]
    public void WorkshopCraftsTheChosenItemAtUpkeepAfterASwitch()
    {
        StartMap();
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        var workshop = (Workshop)GameObject.Find("Sector01/Workshop").GetComponent<HotspotInternal>().SpecialBuilding;
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        AssignThroughTheWheel(typeof(CraftingMapTask), leoric);
        Assert.True(NGUICraftingScreen.Instance.IsUIOpened);
        Run("send \"UIRootCraftingScreen/ClipPanel/ItemSlot\" OnClick");
        ClickOn(CraftItem(typeof(ChainShirt)));
        Assert.IsType<ChainShirt>(workshop.ItemBeingCrafted);
        Assert.Equal(scraps - 40, GameManager.Instance.CurrentScrapsDisplay);
        Run("send \"UIRootCraftingScreen/ClipPanel/CloseButton\" OnClick");
        Assert.False(NGUICraftingScreen.Instance.IsUIOpened);

        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        Assert.Equal(leoric.Stats.Mechanics, workshop.CraftingProgress);

        // switching to another item asks first, then gives the first one's scraps back
        Run("point Sector01/Workshop", "frames 2", "mouse 0 click");
        Assert.True(NGUICraftingScreen.Instance.IsUIOpened);
        Run("send \"UIRootCraftingScreen/ClipPanel/ItemSlot\" OnClick");
        ClickOn(CraftItem(typeof(BigWrench)));
        Assert.True(NGUICraftingScreen.Instance.ModalPanel.activeSelf);
        Assert.IsType<ChainShirt>(workshop.ItemBeingCrafted);
        Run("frames 1", "send \"UIRootCraftingScreen/ClipPanel/Panel/ButtonYes\" OnClick");
        Assert.IsType<BigWrench>(workshop.ItemBeingCrafted);
        Assert.Equal(0, workshop.CraftingProgress);
        Assert.Equal(scraps + generated - 15, GameManager.Instance.CurrentScrapsDisplay);
        Run("send \"UIRootCraftingScreen/ClipPanel/CloseButton\" OnClick");

        string turn = FinishTurn();
        Assert.Contains(GameManager.Instance.GetUnequippedItems(), i => i.ItemLogic is BigWrench);
        Assert.Null(workshop.ItemBeingCrafted);
        Assert.Contains(Text.Get("ItemHasFinishedCraftingText", new BigWrench().DisplayName).Translate(), turn);
        Assert.Empty(Game.Errors);
    }

    static CharacterScreenItemsListButton EquipListEntry(Func<CharacterScreenItemsListButton, bool> which) =>
        UnityEngine.Object.FindObjectsOfType<CharacterScreenItemsListButton>().First(which);

    [Fact]
    public void TheCharacterScreenShowsStatsAndSkillsAndEquipsAndUnequipsAnItem()
    {
        StartMap();
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new CombatKnife());
        StandInPlayer.PointAt(Token(leoric));
        string screen = Run("frames 10", "mouse 1 click", "frames 2", "screen");
        Assert.True(NGUICharacterScreen.Instance.IsUIOpened);
        Assert.Contains("| " + leoric.CharacterInfo.FullName.Translate(), screen);
        Assert.Contains("| " + leoric.Stats.Mechanics, screen);
        var skills = HUDGeneral.CharacterScreenGameObject.transform.Find("ClipPanel/CharacterScreenMenu");
        Assert.Equal(CharacterScreenScript.BuildSkillTooltipText(leoric.GetAvailableTasksForCharacter(false).First()),
            skills.Find("Skill1").GetComponent<CharacterScreenSkillButton>().TooltipText);
        Assert.False(skills.Find("Skill6").gameObject.activeSelf);

        Run("send \"UIRootCharacterScreen/ClipPanel/ItemsPanel/slot 1\" OnClick");
        ClickOn(EquipListEntry(b => b.Item != null && b.Item.ItemLogic is CombatKnife));
        Assert.IsType<CombatKnife>(((IItemState)leoric.GetCombatItem()).ItemLogic);
        Assert.Empty(GameManager.Instance.GetUnequippedItems());

        Run("send \"UIRootCharacterScreen/ClipPanel/ItemsPanel/slot 1\" OnClick");
        ClickOn(EquipListEntry(b => b.Item == null));
        Assert.Null(leoric.GetCombatItem());
        Assert.Single(GameManager.Instance.GetUnequippedItems());

        Run("send \"UIRootCharacterScreen/ClipPanel/CloseButton\" OnClick", "frames 2");
        Assert.False(NGUICharacterScreen.Instance.IsUIOpened);
        Assert.Empty(Game.Errors);
    }

    // The dashboard's items list shows the unequipped items (each one's tooltip on hover) and a second click closes it;
    // its characters list shows everyone
    [Fact]
    public void TheDashboardOpensTheItemsListAndTheCharactersList()
    {
        StartMap();
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new CombatKnife());
        Run("point HUDDashboardRoot/ItemsListButton", "mouse 0 click");
        string screen = Run("point \"HUDDashboardRoot/ItemList/Scroll Panel/Scroll View/Grid/UITexture\"", "frames 1", "screen");
        Assert.Contains("| Tooltip: " + new CombatKnife().DisplayName.Translate(), screen);
        Run("point HUDDashboardRoot/ItemsListButton", "mouse 0 click");
        Assert.False(NGUIHUDDashboard.Instance.IsItemsListOpened());

        screen = Run("point HUDDashboardRoot/CharactersListButton", "mouse 0 click", "screen");
        Assert.All(People, c => Assert.Contains("| " + c.CharacterInfo.FullName.Translate(), screen));
        Assert.Empty(Game.Errors);
    }

    // A level 1 mechanic (as a story trigger adds one) one XP short of level 2 fortifies: the upkeep's XP levels
    // him up, the report says so with the new skill, and crafting is among his skills
    [Fact]
    public void XPAtUpkeepLevelsUpWithItsReportAndTheNewSkill()
    {
        StartMap();
        var mechanic = (CharacterStateInternal)GameManager.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Mechanic));
        GameManager.Instance.AddPerson(mechanic, Hotspot("Sector01"), 1);
        Runner.RunFrames(2);
        mechanic.GainXP(mechanic.XPNeededForNextLevel - 1);
        Assert.Equal(1, mechanic.CharacterLevel);
        Assert.DoesNotContain(mechanic.GetAvailableTasksForCharacter(false), t => t is CraftingMapTask);
        AssignThroughTheWheel(typeof(FortifyMapTask), mechanic);
        string turn = FinishTurn();
        Assert.Equal(2, mechanic.CharacterLevel);
        Assert.Contains(Text.Get("UnlockedNewTask").Translate(), turn);
        Assert.Contains(mechanic.GetAvailableTasksForCharacter(false), t => t is CraftingMapTask);
        Assert.Empty(Game.Errors);
    }

    // The life shields show each sector's values; the overview opened from the secured sector's shield shows its walls
    // and resources
    [Fact]
    public void TheLifeShieldsAndTheSectorOverviewShowTheSectorsValues()
    {
        StartMap();
        var medic = People.First(c => c.CharacterLogic is MicahCharacter);
        AssignThroughTheWheel(typeof(FlashFortifyMapTask), medic);
        var home = Hotspot("Sector01");
        Transform shield = GameObject.Find("AlliesShield_Sector01").transform;
        Assert.Equal($"{home.CurrentSectorHP}/{home.MaxSectorHP}", shield.Find("Panel/Sector_info/Fortify_progress/Label").GetComponent<UILabel>().text);
        Assert.Equal(StatUtils.GetCombinedHP(FloorManager.GetPeopleDefendingOrAttackingSector(home)).ToString(), shield.Find("Panel/Label").GetComponent<UILabel>().text);
        Assert.Equal(Hotspot("Sector02").EnemiesInSector.GetTotalStrengthForAllBattleTypes().ToString(),
            GameObject.Find("EnemiesShield_Sector02/Panel/Label").GetComponent<UILabel>().text);
        Assert.Equal("??", GameObject.Find("EnemiesShield_Sector03/Panel/Label").GetComponent<UILabel>().text);

        GameObject arrow = shield.Find("Panel/Arrow Up").gameObject;
        GameObject overview = shield.Find("Panel/SmallOverview").gameObject;
        Assert.False(overview.activeSelf);
        Run("point \"AlliesShield_Sector01/Panel/Arrow Up\"", "mouse 0 click", "frames 2");
        Assert.True(overview.activeSelf);
        Assert.Equal($"{home.CurrentSectorHP}/{home.MaxSectorHP}", overview.transform.Find("Fortify_progress/Label").GetComponent<UILabel>().text);
        Assert.Equal($"{home.LinkedSector.SectorStatCurrentFood}/{home.LinkedSector.SectorStatMaxFood}", overview.transform.Find("Resources/FoodResources").GetComponent<UILabel>().text);
        Run("point \"AlliesShield_Sector01/Panel/SmallOverview/CloseButton\"", "mouse 0 click");
        Assert.False(overview.activeSelf);
        Assert.True(arrow.activeSelf);
        Assert.Empty(Game.Errors);
    }

    // Ends the turn with Enter and runs frames until the battle screen opens or the next turn starts.
    static void EndTurnToBattle()
    {
        int turn = GameManager.Instance.CurrentTurn;
        Run("key Return");
        for (int i = 0; i < 300 && GameManager.Instance.CurrentTurn == turn && Battle == null; i++) Runner.RunFrames(1);
        Runner.RunFrames(2);
    }

    static HUDBattleScreen Battle => HUDGeneral.RootGameObject.GetComponent<HUDBattleScreen>();

    [Fact]
    public void AnAttackOpensTheBattleScreenAndAWinSecuresTheSector()
    {
        StartMap();
        var fighters = People.Where(c => c.Stats.Combat >= 38).ToArray();
        Click(Token(fighters[0]));
        foreach (var c in fighters.Skip(1)) Click(Token(c), "LeftShift");
        Drag(Token(fighters[0]), "Sector02");
        AssignThroughTheWheel(typeof(AttackMapTask), fighters);
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        int xp = fighters[0].XP;
        EndTurnToBattle();
        Assert.NotNull(Battle);
        var battle = Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Attack, battle.InternalState.BattleType);
        for (int i = 0; i < 20 && !battle.HasEnded(); i++)
        {
            Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        }
        Assert.Equal(BattleOutcome.Won, battle.InternalState.FinalOutcome);
        Assert.Equal(leadership + 2, GameManager.Instance.CurrentLeadershipDisplay);
        Run("send \"BattleScreen UI Root/Panel/WINBorder/CloseButton\" OnClick", "frames 200");
        Assert.Null(Battle);
        Assert.Equal(HotspotState.Secured, Hotspot("Sector02").State);
        Assert.True(fighters[0].XP > xp);
        Assert.Empty(Game.Errors);
    }

    // A horde (as Map6's scripted breach spawns it) strikes the home sector: withdrawing is refused in the first
    // round, allowed after it, and the sector is lost
    [Fact]
    public void WithdrawingFromADefenceAfterTheFirstRoundLosesTheSector()
    {
        StartMap();
        var horde = new MonstersBag();
        horde.AddMonster(new SuperBreachMonsterMap6(), 6);
        Hotspot("Sector02").SpawnNewEnemies(horde);
        EndTurnToBattle();
        var battle = Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Defense, battle.InternalState.BattleType);
        Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick");
        Assert.NotNull(Battle);
        Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        Assert.False(battle.HasEnded());
        Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick", "frames 2");
        Assert.Equal(BattleOutcome.Lost, battle.InternalState.FinalOutcome);
        Assert.Equal(HotspotState.Enemy, Hotspot("Sector01").State);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void InABattleAnItemIsUsedThenTheCharacterWithdraws()
    {
        StartMap();
        var leoric = People.First(c => c.CharacterLogic is LeoricCharacter);
        Click(Token(leoric));
        Drag(Token(leoric), "Sector02");
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new FragGrenade());
        EndTurnToBattle();
        var battle = Battle.GetOngoingBattle();
        int enemies = battle.GetTotalEnemyPoints();
        int xp = leoric.XP;
        Run("send \"BattleScreen UI Root/Panel/UseItemButton\" OnClick", "frames 2");
        ClickOn(Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleScreenItemsListButton>()));
        Run("frames 2");
        Assert.True(battle.GetTotalEnemyPoints() < enemies);
        Assert.Empty(GameManager.Instance.GetUnequippedItems());
        Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        Assert.False(battle.HasEnded());
        Assert.Equal(2, battle.BattleTurn);
        Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick", "frames 100");
        Assert.Equal(BattleOutcome.Lost, battle.InternalState.FinalOutcome);
        Assert.Null(Battle);
        Assert.Equal(HotspotState.Enemy, Hotspot("Sector02").State);
        Assert.Equal(xp, leoric.XP);
        Assert.Empty(Game.Errors);
    }
}
