/*
 * Each test starts its own map, drives it through the runner's input commands (point, mouse, key,
 * send ... OnClick, frames), and then reads the game objects to check selection, tasks, resources,
 * upkeep results, screens and battles. Most jobs go through Game.ThroughTheWheel or drags, and the
 * turn is ended by FinishTurn. FinishTurn plays every battle and report until the next turn, and
 * leaves the number of battles it saw in the static _battles for the caller to read. Every test
 * ends by asserting that Game.Errors is empty, so any error the game logs during the run fails it.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;

// Jobs on the map (JOBS.md 12, 13, 15-19, 26), started as the menu starts a new game on the runner's placeholder map
// (Game.StartMap's Map6: nine characters in Sector01, next to the enemies of Sector02).
public class MapJobsTests
{
    /// <summary>
    /// Reads the selector afresh on each use and copies the result into a list, so each assert
    /// compares a snapshot taken at that moment.
    /// </summary>
    static List<CharacterStateInternal> Selected => CharacterTokenSelector.Instance.GetSelectedCharacters().ToList();

    /// <summary>
    /// The two corner objects get names that the runner's point command can aim at. The box is
    /// drawn by pressing the button on the first corner and releasing it on the second. The
    /// selection is read only after the last frame, once the release has been handled. The corner
    /// objects stay in the scene afterwards.
    /// </summary>
    static List<CharacterStateInternal> Box(Vector3 from, Vector3 to)
    {
        var a = new GameObject("BoxCornerA"); a.transform.position = from;
        var b = new GameObject("BoxCornerB"); b.transform.position = to;
        // A frame after each move lets the game see the pointer's new position before the button
        // changes state.
        Game.Run("point BoxCornerA", "frames 1", "mouse 0 down", "point BoxCornerB", "frames 1", "mouse 0 up", "frames 1");
        return Selected;
    }

    /// <summary>
    /// One click selects a single token, a LeftShift click adds to the selection and a LeftControl
    /// click removes from it. A drag onto the enemy sector gives AttackMapTask, and a drag back
    /// home gives GarrisonMapTask.
    /// </summary>
    [Fact]
    public void SelectWithClickShiftCtrlAndBoxThenMoveGivesTheDefaultTask()
    {
        Game.StartMap();
        var p = Game.People;
        Game.Click(Game.Token(p[0]));
        Assert.Equal(new[] { p[0] }, Selected);
        Game.Click(Game.Token(p[1]), "LeftShift");
        // The selection is compared as a set, because the test fixes which characters are selected
        // but not their order.
        Assert.Equal(new[] { p[0], p[1] }.ToHashSet(), Selected.ToHashSet());
        Game.Click(Game.Token(p[0]), "LeftControl");
        Assert.Equal(new[] { p[1] }, Selected);
        Game.Drag(p[1], "Sector02");
        // GetLocation gives an interface; the cast to HotspotInternal is what exposes the scene
        // object's name.
        Assert.Equal("Sector02", ((HotspotInternal)p[1].GetLocation()).name);
        Assert.IsType<AttackMapTask>(Game.Sector("Sector02").GetTaskForCharacter(p[1]));

        // a box from left of Sector01 to its centre selects the tokens on its left half; they all go to Sector02
        var boxed = Box(new Vector3(-15, 5), new Vector3(0, -5));
        // The test holds the box only to this range: at least two tokens, and fewer than the nine
        // in the sector.
        Assert.InRange(boxed.Count, 2, 6);
        // Only the first boxed token is dragged, but the next assert checks every boxed character,
        // so the drag carries the whole selection.
        Game.Drag(boxed[0], "Sector02");
        Assert.All(boxed, c => Assert.IsType<AttackMapTask>(Game.Sector("Sector02").GetTaskForCharacter(c)));

        // A plain click selects p[1] alone, so the next drag moves only that character.
        Game.Click(Game.Token(p[1]));
        Game.Drag(p[1], "Sector01");
        Assert.IsType<GarrisonMapTask>(Game.Sector("Sector01").GetTaskForCharacter(p[1]));
        Assert.Empty(Game.Errors);
    }

    // Ends the turn with Enter, plays the battles that come (Attack until the end, then Close) and closes the
    // reports with Enter, until the next turn's player actions.
    static int _battles;

    /// <summary>
    /// The loop runs one frame per pass, for at most 1000 frames. On each pass it does one of three
    /// things: it closes a battle that has ended, presses Attack while that button is enabled, or
    /// deals with a report window. The final assert fails the test if the cap is reached first. The
    /// returned string is the runner's transcript, which tests search for report text.
    /// </summary>
    static string FinishTurn()
    {
        // seen holds the last battle object counted, so each new ongoing battle adds one to
        // _battles however many frames it lasts. _battles is reset here, so its value only ever
        // describes this call.
        OngoingBattleState seen = null;
        _battles = 0;
        int turn = GameManager.Instance.CurrentTurn;
        var w = new StringWriter();
        Runner.Execute("key Return", w);
        // The loop stops when three things hold together: the turn number has passed the start,
        // the phase is back to PlayerActions, and no modal window is open. Checking the phase as
        // well as the turn number keeps the loop going through a turn that has begun but is still
        // in its report.
        for (int i = 0; i < 1000 && !(GameManager.Instance.CurrentTurn > turn && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions && !HUDGeneral.IsModalWindowOpened); i++)
        {
            var battle = Game.Battle?.GetOngoingBattle();
            if (battle != null && battle != seen)
            {
                _battles++;
                seen = battle;
            }
            // An ended battle is closed only once its outcome is known. The close button's path is
            // built from that outcome: Won gives "BattleScreen UI
            // Root/Panel/WINBorder/CloseButton", and any other outcome gives the LOSEBorder path.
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
        // The turn must have advanced by exactly one: a run that stopped at the cap, or that went
        // past a second turn, fails here.
        Assert.Equal(turn + 1, GameManager.Instance.CurrentTurn);
        return w.ToString();
    }

    /// <summary>
    /// The walls start at zero, and every character with at least one point of Mechanics fortifies
    /// through the wheel. After one upkeep the walls are full, and the first mechanic has gained
    /// exactly one XP.
    /// </summary>
    [Fact]
    public void FortifyThroughTheWheelAddsWallHPAtUpkeep()
    {
        Game.StartMap();
        var mechanics = Game.People.Where(c => c.Stats.Mechanics > 0).ToArray();
        var sector = Game.Sector("Sector01");
        sector.CurrentSectorHP = 0;
        Game.ThroughTheWheel(typeof(FortifyMapTask), mechanics);
        Assert.All(mechanics, c => Assert.IsType<FortifyMapTask>(sector.GetTaskForCharacter(c)));
        int xp = mechanics[0].XP;
        FinishTurn();
        // The mechanics together fill the walls from zero to MaxSectorHP in a single upkeep.
        Assert.Equal(sector.MaxSectorHP, sector.CurrentSectorHP);
        Assert.Equal(xp + 1, mechanics[0].XP);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Leoric is put on Fortify and then on Garrison through the wheel. His wheel is opened again
    /// by moving him within Sector01, and the turn is ended with the dashboard button while it is
    /// still open. The enemies' attack then comes as a Defense battle with him among the allies.
    /// </summary>
    [Fact]
    public void GarrisonThroughTheWheelDefendsTheSectorWhenEnemiesAttack()
    {
        Game.StartMap();
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        var sector = Game.Sector("Sector01");
        Game.ThroughTheWheel(typeof(FortifyMapTask), leoric);
        Game.ThroughTheWheel(typeof(GarrisonMapTask), leoric);
        Assert.IsType<GarrisonMapTask>(sector.GetTaskForCharacter(leoric));
        // his wheel opened again and left with no entry chosen, the turn ended with the dashboard's button
        Game.MoveTo(leoric, "Sector01");
        // The wheel is the AssignationBar(Clone) child under the HUD's static zoom root. Finding
        // it there shows the wheel is still open when the end-of-turn button is clicked.
        Assert.Contains(HUDGeneral.HUDUIRootStaticZoom.transform.Cast<Transform>(), t => t.name == "AssignationBar(Clone)");
        // The turn is ended by pointing at and clicking the dashboard button, rather than by
        // pressing Return.
        Game.EndTurnToBattle("point HUDDashboardRoot/EndOfTurnButton", "frames 3", "mouse 0 click");
        var battle = Game.Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Defense, battle.InternalState.BattleType);
        Assert.Contains(leoric, battle.InternalState.Allies);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// FlashFortify acts as soon as it is given. The walls go to their maximum, the rally goes to 2
    /// × Medicine (capped by the sector's SectorStatResourcesMaxValue), and 20 scraps are paid at
    /// once.
    /// </summary>
    [Fact]
    public void FlashFortifyRaisesWallsAndRallyAtOnceAndCosts20ScrapsAtUpkeep()
    {
        Game.StartMap();
        var medic = Game.People.First(c => c.CharacterLogic is MicahCharacter);
        var sector = Game.Sector("Sector01");
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        Game.ThroughTheWheel(typeof(FlashFortifyMapTask), medic);
        Assert.Equal(sector.MaxSectorHP, sector.CurrentSectorHP);
        // For example, Medicine 5 gives a rally of 10, unless the sector's cap is lower than that.
        Assert.Equal(Math.Min(2 * medic.Stats.Medicine, sector.LinkedSector.SectorStatResourcesMaxValue), sector.ResourcesGenerationCurrentValue);
        Assert.Equal(scraps - 20, GameManager.Instance.CurrentScrapsDisplay);
        // ScrapsGenerated is read before the turn ends, so the final check adds exactly the
        // upkeep's income to the expected scraps.
        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        // 20 spent at the upkeep, 20 set aside again as the rally is not full yet
        Assert.Equal(scraps - 40 + generated, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    // With the walls whole the task raises the rally alone; a second character joining it sets the rally afresh.
    [Fact]
    public void WithTheWallsWholeFlashFortifyRaisesTheRallyAndAJoiningCharacterDoesNotRaiseItTwice()
    {
        Game.StartMap();
        var medic = Game.People.First(c => c.CharacterLogic is MicahCharacter);
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        var sector = Game.Sector("Sector01");
        // The walls are set full and the rally to zero, so the rally is the only thing the task
        // can raise.
        sector.CurrentSectorHP = sector.MaxSectorHP;
        sector.ResourcesGenerationCurrentValue = 0;
        Game.ThroughTheWheel(typeof(FlashFortifyMapTask), medic);
        // Unlike the test above, there is no Math.Min here: the test takes 2 × Medicine to be
        // below the sector's cap.
        Assert.Equal(2 * medic.Stats.Medicine, sector.ResourcesGenerationCurrentValue);

        // Passing both characters adds Leoric to the task. The rally is then set to twice the sum
        // of both characters' Medicine, not raised by that amount. For example, Medicine 5 and 3
        // give a rally of 10 after the first call, and 16 after the join rather than 26.
        Game.ThroughTheWheel(typeof(FlashFortifyMapTask), medic, leoric);
        Assert.IsType<FlashFortifyMapTask>(sector.GetTaskForCharacter(leoric));
        Assert.Equal(2 * (medic.Stats.Medicine + leoric.Stats.Medicine), sector.ResourcesGenerationCurrentValue);
        Assert.Equal(sector.MaxSectorHP, sector.CurrentSectorHP);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Bombardment costs 15 scraps as soon as it is given. Then one whole turn passes without a
    /// single battle, read from FinishTurn's count, even though the neighbouring sector holds
    /// enemies.
    /// </summary>
    [Fact]
    public void BombardmentCosts15ScrapsAndKeepsTheNextEnemySectorFromAttacking()
    {
        Game.StartMap();
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        Game.ThroughTheWheel(typeof(BombardmentMapTask), leoric);
        Assert.Equal(scraps - 15, GameManager.Instance.CurrentScrapsDisplay);
        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        // _battles was set by the FinishTurn call just above.
        Assert.Equal(0, _battles);
        // 15 spent at the upkeep, 15 set aside again for the next turn's bombardment
        Assert.Equal(scraps - 30 + generated, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// With the rally at zero, one upkeep with Cecaelia on the leadership task raises it to her
    /// Leadership, capped by the sector's SectorStatResourcesMaxValue.
    /// </summary>
    [Fact]
    public void RallyAddsTheLeadersPointsToTheSectorsRallyAtUpkeep()
    {
        Game.StartMap();
        var leader = Game.People.First(c => c.CharacterLogic is CecaeliaCharacter);
        var sector = Game.Sector("Sector01");
        sector.ResourcesGenerationCurrentValue = 0;
        Game.ThroughTheWheel(typeof(GainSectorWithLeadershipMapTask), leader);
        FinishTurn();
        Assert.Equal(Math.Min(leader.Stats.Leadership, sector.LinkedSector.SectorStatResourcesMaxValue), sector.ResourcesGenerationCurrentValue);
        Assert.Empty(Game.Errors);
    }

    // The rally a sector needs for its resources, a price for each resource point that rises from map to map: Map05's
    // between Map04's 20 and Map6's 40.
    [Fact]
    public void OnMap05EachOfASectorsResourcePointsNeeds30Rally()
    {
        // Map05 is named explicitly, instead of the default map that Game.StartMap loads.
        Game.StartMap("Map05");
        SectorInternal sector = Game.Sector("Sector01").LinkedSector;
        // For example, a sector with at most 2 food, 1 leadership and 3 scraps needs a rally of 30
        // × 6 = 180.
        Assert.Equal(30 * (sector.SectorStatMaxFood + sector.SectorStatMaxLeadership + sector.SectorStatMaxScraps), sector.SectorStatResourcesMaxValue);
        Assert.Empty(Game.Errors);
    }

    // As a player: the first token (Leoric) sent to Sector02, the next (Cecaelia) on to Sector03 and dropped back there;
    // her wheel's one entry, Militia, clicked. The click is the wheel's alone: the map beneath it (Micah's token) takes none.
    [Fact]
    public void MilitiaInAnEnemySectorSpends20LeadershipAndWoundsTheEnemies()
    {
        Game.StartMap();
        var leader = Game.People.First(c => c.CharacterLogic is CecaeliaCharacter);
        var enemySector = Game.Sector("Sector03");
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        // The enemies' HP is summed over each monster in GetUnrolledEnemyList, so the check after
        // the turn sees any wound to any of them.
        int hp = enemySector.EnemiesInSector.GetUnrolledEnemyList().Sum(m => m.CurrentHP);
        // Each pass clicks the token to select it alone, then presses on it, moves to the target
        // and releases. The path "Sector01/CharacterToken" is used twice and finds a different
        // token the second time, because the first one has already left Sector01.
        foreach (var (token, sector) in new[] { ("Sector01/CharacterToken", "Sector02"), ("Sector01/CharacterToken", "Sector03"), ("Sector03/CharacterToken", "Sector03") })
        {
            Game.Run("point " + token, "frames 10", "mouse 0 click", "mouse 0 down", "point " + sector, "frames 2", "mouse 0 up", "frames 3");
        }
        // The click goes to the wheel entry by its quoted path. After it, the wheel is gone, the
        // selection is empty and 20 leadership has already been spent, before the turn ends.
        Game.Run("point \"AssignationBar(Clone)/TaskAssignationToken(Clone)#1\"", "frames 2", "mouse 0 click", "frames 3");
        Assert.IsType<MilitiaMapTask>(enemySector.GetTaskForCharacter(leader));
        Assert.DoesNotContain(HUDGeneral.HUDUIRootStaticZoom.transform.Cast<Transform>(), t => t.name == "AssignationBar(Clone)");
        Assert.Empty(Selected);
        Assert.Equal(leadership - 20, GameManager.Instance.CurrentLeadershipDisplay);
        FinishTurn();
        // The enemies are wounded but not cleared: their summed HP drops while the sector stays
        // Enemy.
        Assert.True(enemySector.EnemiesInSector.GetUnrolledEnemyList().Sum(m => m.CurrentHP) < hp);
        Assert.Equal(HotspotState.Enemy, enemySector.State);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Leoric is wounded by 5, and giving Micah the medic task costs 5 food at once. One upkeep
    /// brings Leoric's CurrentHP to his Combat stat, which the test uses as his full HP.
    /// </summary>
    [Fact]
    public void MedicSpendsFoodToHealTheWoundedAtUpkeep()
    {
        Game.StartMap();
        var medic = Game.People.First(c => c.CharacterLogic is MicahCharacter);
        var wounded = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        wounded.ModifyHPs(-5);
        int food = GameManager.Instance.CurrentFoodDisplay;
        Game.ThroughTheWheel(typeof(MedicMapTask), medic);
        Assert.Equal(food - 5, GameManager.Instance.CurrentFoodDisplay);
        FinishTurn();
        Assert.Equal(wounded.Stats.Combat, wounded.CurrentHP);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// A click on the Tavern in Sector01 opens the recruit screen. The class and level are then
    /// chosen by sent clicks, and the confirm button recruits. The success line is looked for in
    /// the screen dump.
    /// </summary>
    [Fact]
    public void RecruitInTheSecuredTavernSpendsLeadershipAndPlacesTheNewCharacter()
    {
        Game.StartMap();
        int people = Game.People.Count;
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        Game.Run("point Sector01/Tavern", "frames 2", "mouse 0 click", "frames 2");
        Assert.True(NGUIRecruitScreen.Instance.IsUIOpened);
        Game.Run("send \"UIRootRecruitementScreen/ClipPanel/ClassSelection/Mechanic\" OnClick");
        Game.Run("send \"UIRootRecruitementScreen/ClipPanel/LevelSelection/Level1\" OnClick");
        // The cost is read from the button's component only after the class and level are chosen,
        // so it is the price of that choice.
        int cost = GameObject.Find("UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton").GetComponent<OnConfirmRecruitCharacter>().LeadershipCost;
        string report = Game.Run("send \"UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton\" OnClick", "frames 5", "screen");
        Assert.Contains(Text.Get("RecruitTaskSuccess").Translate(), report);
        Assert.False(NGUIRecruitScreen.Instance.IsUIOpened);
        Assert.Equal(people + 1, Game.People.Count);
        // The recruit is taken to be the last entry of Game.People. The next asserts check that it
        // is a Mechanic placed in Sector01.
        var recruit = Game.People.Last();
        Assert.Equal(GenericCharacterArchetype.Mechanic, recruit.CharacterInfo.Archetype);
        Assert.Equal("Sector01", ((HotspotInternal)recruit.GetLocation()).name);
        Assert.Equal(leadership - cost, GameManager.Instance.CurrentLeadershipDisplay);
        // Return closes the success report before the error check.
        Game.Run("key Return", "frames 2");
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutEnoughLeadershipTheRecruitButtonIsDisabledAndAClickRecruitsNoOne()
    {
        Game.StartMap();
        // The leadership is set to 10 by adding the difference. For example, 35 gives
        // ModifyCurrentLeadership(-25).
        GameManager.Instance.ModifyCurrentLeadership(10 - GameManager.Instance.CurrentLeadershipDisplay);
        int people = Game.People.Count;
        Game.Run("point Sector01/Tavern", "frames 2", "mouse 0 click", "frames 2");
        Assert.False(GameObject.Find("UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton").GetComponent<UIButton>().isEnabled);
        // The disabled button is pointed at and clicked, as a player would do, rather than having
        // OnClick sent to it. The screen stays open and nothing is recruited or paid.
        Game.Run("point UIRootRecruitementScreen/ClipPanel/ConfirmButton/RecruitButton", "mouse 0 click", "frames 2");
        Assert.True(NGUIRecruitScreen.Instance.IsUIOpened);
        Assert.Equal(people, Game.People.Count);
        Assert.Equal(10, GameManager.Instance.CurrentLeadershipDisplay);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutEnoughScrapsTheBombardmentIsGreyedInTheWheelAndAClickAssignsNothing()
    {
        Game.StartMap();
        // The scraps are set to 10, below Bombardment's 15.
        GameManager.Instance.ModifyCurrentScraps(10 - GameManager.Instance.CurrentScrapsDisplay);
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        Game.ThroughTheWheel(typeof(BombardmentMapTask), leoric);
        // Leoric still has GarrisonMapTask in Sector01, which shows the greyed entry changed
        // nothing. The scraps stay at 10.
        Assert.IsType<GarrisonMapTask>(Game.Sector("Sector01").GetTaskForCharacter(leoric));
        Assert.Equal(10, GameManager.Instance.CurrentScrapsDisplay);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Returns the first workshop list button whose item's logic is exactly the given type; entries
    /// with no item are skipped. First throws if no matching entry is listed.
    /// </summary>
    static WorkshopScreenItemsListButton CraftItem(Type item) =>
        UnityEngine.Object.FindObjectsOfType<WorkshopScreenItemsListButton>().First(b => b.Item != null && b.Item.ItemLogic.GetType() == item);

    // The workshop opens as the crafting task is first given, then by a click on it; the item slot lists the items
    [Fact]
    public void WorkshopCraftsTheChosenItemAtUpkeepAfterASwitch()
    {
        Game.StartMap();
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        // The Workshop is reached through the SpecialBuilding of the HotspotInternal on the
        // Sector01/Workshop object.
        var workshop = (Workshop)GameObject.Find("Sector01/Workshop").GetComponent<HotspotInternal>().SpecialBuilding;
        int scraps = GameManager.Instance.CurrentScrapsDisplay;
        Game.ThroughTheWheel(typeof(CraftingMapTask), leoric);
        Assert.True(NGUICraftingScreen.Instance.IsUIOpened);
        Game.Run("send \"UIRootCraftingScreen/ClipPanel/ItemSlot\" OnClick");
        Game.Click(CraftItem(typeof(ChainShirt)).gameObject);
        Assert.IsType<ChainShirt>(workshop.ItemBeingCrafted);
        // Choosing ChainShirt takes its 40 scraps at once, before any upkeep.
        Assert.Equal(scraps - 40, GameManager.Instance.CurrentScrapsDisplay);
        Game.Run("send \"UIRootCraftingScreen/ClipPanel/CloseButton\" OnClick");
        Assert.False(NGUICraftingScreen.Instance.IsUIOpened);

        int generated = GameManager.Instance.ScrapsGenerated;
        FinishTurn();
        // One upkeep adds Leoric's Mechanics to the crafting progress.
        Assert.Equal(leoric.Stats.Mechanics, workshop.CraftingProgress);

        // switching to another item asks first, then gives the first one's scraps back
        Game.Run("point Sector01/Workshop", "frames 2", "mouse 0 click");
        Assert.True(NGUICraftingScreen.Instance.IsUIOpened);
        Game.Run("send \"UIRootCraftingScreen/ClipPanel/ItemSlot\" OnClick");
        Game.Click(CraftItem(typeof(BigWrench)).gameObject);
        Assert.True(NGUICraftingScreen.Instance.ModalPanel.activeSelf);
        Assert.IsType<ChainShirt>(workshop.ItemBeingCrafted);
        Game.Run("frames 1", "send \"UIRootCraftingScreen/ClipPanel/Panel/ButtonYes\" OnClick");
        Assert.IsType<BigWrench>(workshop.ItemBeingCrafted);
        Assert.Equal(0, workshop.CraftingProgress);
        // Switching refunds ChainShirt's 40, charges BigWrench's 15 and resets progress to zero.
        // For example, 100 scraps becomes 60 after the shirt, 70 after an income of 10, 110 after
        // the refund and 95 after the wrench, which is 100 + 10 − 15.
        Assert.Equal(scraps + generated - 15, GameManager.Instance.CurrentScrapsDisplay);
        Game.Run("send \"UIRootCraftingScreen/ClipPanel/CloseButton\" OnClick");

        string turn = FinishTurn();
        // After one more turn the wrench is finished. It lies among the unequipped items, the
        // workshop is empty, and FinishTurn's transcript holds the crafting report.
        Assert.Contains(GameManager.Instance.GetUnequippedItems(), i => i.ItemLogic is BigWrench);
        Assert.Null(workshop.ItemBeingCrafted);
        Assert.Contains(Text.Get("ItemHasFinishedCraftingText", new BigWrench().DisplayName).Translate(), turn);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Returns the first item-list button on the character screen that matches the predicate. The
    /// entry with a null Item is the one that empties the slot.
    /// </summary>
    static CharacterScreenItemsListButton EquipListEntry(Func<CharacterScreenItemsListButton, bool> which) =>
        UnityEngine.Object.FindObjectsOfType<CharacterScreenItemsListButton>().First(which);

    [Fact]
    public void TheCharacterScreenShowsStatsAndSkillsAndEquipsAndUnequipsAnItem()
    {
        Game.StartMap();
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new CombatKnife());
        // A right click (mouse 1) on Leoric's token, after ten frames of pointing, opens his
        // character screen.
        StandInPlayer.PointAt(Game.Token(leoric));
        string screen = Game.Run("frames 10", "mouse 1 click", "frames 2", "screen");
        Assert.True(NGUICharacterScreen.Instance.IsUIOpened);
        // Lines of the screen dump begin with "| ", so the checks match a label's text after that
        // prefix.
        Assert.Contains("| " + leoric.CharacterInfo.FullName.Translate(), screen);
        Assert.Contains("| " + leoric.Stats.Mechanics, screen);
        var skills = HUDGeneral.CharacterScreenGameObject.transform.Find("ClipPanel/CharacterScreenMenu");
        // Skill1's tooltip must equal the text built for the first task in Leoric's available
        // tasks. Skill6 is inactive, so the screen shows fewer than six skills for him.
        Assert.Equal(CharacterScreenScript.BuildSkillTooltipText(leoric.GetAvailableTasksForCharacter(false).First()),
            skills.Find("Skill1").GetComponent<CharacterScreenSkillButton>().TooltipText);
        Assert.False(skills.Find("Skill6").gameObject.activeSelf);

        // Slot 1 is the combat item slot: choosing the knife there makes it GetCombatItem and
        // leaves no unequipped items.
        Game.Run("send \"UIRootCharacterScreen/ClipPanel/ItemsPanel/slot 1\" OnClick");
        Game.Click(EquipListEntry(b => b.Item != null && b.Item.ItemLogic is CombatKnife).gameObject);
        Assert.IsType<CombatKnife>(((IItemState)leoric.GetCombatItem()).ItemLogic);
        Assert.Empty(GameManager.Instance.GetUnequippedItems());

        Game.Run("send \"UIRootCharacterScreen/ClipPanel/ItemsPanel/slot 1\" OnClick");
        // Choosing the empty entry clears the slot, and the knife returns to the unequipped items.
        Game.Click(EquipListEntry(b => b.Item == null).gameObject);
        Assert.Null(leoric.GetCombatItem());
        Assert.Single(GameManager.Instance.GetUnequippedItems());

        Game.Run("send \"UIRootCharacterScreen/ClipPanel/CloseButton\" OnClick", "frames 2");
        Assert.False(NGUICharacterScreen.Instance.IsUIOpened);
        Assert.Empty(Game.Errors);
    }

    // The dashboard's items list shows the unequipped items (each one's tooltip on hover) and a second click closes it;
    // its characters list shows everyone
    [Fact]
    public void TheDashboardOpensTheItemsListAndTheCharactersList()
    {
        // The pointer over the grid's UITexture shows the knife's name as a "| Tooltip: " line. A
        // second click on the list button closes the list. The characters list then shows a line
        // for each character's full name.
        Game.StartMap();
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new CombatKnife());
        Game.Run("point HUDDashboardRoot/ItemsListButton", "mouse 0 click");
        string screen = Game.Run("point \"HUDDashboardRoot/ItemList/Scroll Panel/Scroll View/Grid/UITexture\"", "frames 1", "screen");
        Assert.Contains("| Tooltip: " + new CombatKnife().DisplayName.Translate(), screen);
        Game.Run("point HUDDashboardRoot/ItemsListButton", "mouse 0 click");
        Assert.False(NGUIHUDDashboard.Instance.IsItemsListOpened());

        screen = Game.Run("point HUDDashboardRoot/CharactersListButton", "mouse 0 click", "screen");
        Assert.All(Game.People, c => Assert.Contains("| " + c.CharacterInfo.FullName.Translate(), screen));
        Assert.Empty(Game.Errors);
    }

    // A level 1 mechanic (as a story trigger adds one) one XP short of level 2 fortifies: the bare walls gain his
    // mechanics points alone, the upkeep's XP levels him up, the report says so with the new skill, and crafting is
    // among his skills
    [Fact]
    public void XPAtUpkeepLevelsUpWithItsReportAndTheNewSkill()
    {
        Game.StartMap();
        // The mechanic is made and placed as a story trigger would do it. Two frames let him
        // appear on the map before the test uses him.
        var mechanic = (CharacterStateInternal)GameManager.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Mechanic));
        GameManager.Instance.AddPerson(mechanic, Game.Sector("Sector01"), 1);
        Runner.RunFrames(2);
        // He gets one XP less than he needs for the next level, so the XP from fortifying is what
        // levels him up.
        mechanic.GainXP(mechanic.XPNeededForNextLevel - 1);
        Assert.Equal(1, mechanic.CharacterLevel);
        Assert.DoesNotContain(mechanic.GetAvailableTasksForCharacter(false), t => t is CraftingMapTask);
        Game.ThroughTheWheel(typeof(FortifyMapTask), mechanic);
        // His Mechanics is read before the upkeep levels him up, so the expected walls use his
        // level 1 stats. For example, 3 Mechanics × 5 HP per point gives 15.
        int walls = mechanic.Stats.Mechanics * GameConfig.NumberOfWallHPPerMechanicPoint;
        string turn = FinishTurn();
        Assert.Equal(walls, Game.Sector("Sector01").CurrentSectorHP);
        Assert.Equal(2, mechanic.CharacterLevel);
        // The level-up report is found in FinishTurn's transcript. Crafting, absent at level 1, is
        // among his tasks at level 2.
        Assert.Contains(Text.Get("UnlockedNewTask").Translate(), turn);
        Assert.Contains(mechanic.GetAvailableTasksForCharacter(false), t => t is CraftingMapTask);
        Assert.Empty(Game.Errors);
    }

    // The life shields show each sector's values; the overview opened from the secured sector's shield shows its walls
    // and resources
    [Fact]
    public void TheLifeShieldsAndTheSectorOverviewShowTheSectorsValues()
    {
        Game.StartMap();
        var medic = Game.People.First(c => c.CharacterLogic is MicahCharacter);
        Game.ThroughTheWheel(typeof(FlashFortifyMapTask), medic);
        var home = Game.Sector("Sector01");
        Transform shield = GameObject.Find("AlliesShield_Sector01").transform;
        // The allies' shield shows the walls as "current/max", and its main label shows the
        // combined HP of the people defending or attacking the sector.
        Assert.Equal($"{home.CurrentSectorHP}/{home.MaxSectorHP}", shield.Find("Panel/Sector_info/Fortify_progress/Label").GetComponent<UILabel>().text);
        Assert.Equal(StatUtils.GetCombinedHP(FloorManager.GetPeopleDefendingOrAttackingSector(home)).ToString(), shield.Find("Panel/Label").GetComponent<UILabel>().text);
        Assert.Equal(Game.Sector("Sector02").EnemiesInSector.GetTotalStrengthForAllBattleTypes().ToString(),
            GameObject.Find("EnemiesShield_Sector02/Panel/Label").GetComponent<UILabel>().text);
        // Sector02's enemy shield shows its enemies' total strength, while Sector03's shows only
        // "??".
        Assert.Equal("??", GameObject.Find("EnemiesShield_Sector03/Panel/Label").GetComponent<UILabel>().text);

        GameObject arrow = shield.Find("Panel/Arrow Up").gameObject;
        GameObject overview = shield.Find("Panel/SmallOverview").gameObject;
        Assert.False(overview.activeSelf);
        // Arrow Up opens the small overview with the same walls text and a "current/max" food
        // line. Its close button hides the overview again and leaves the arrow shown.
        Game.Run("point \"AlliesShield_Sector01/Panel/Arrow Up\"", "mouse 0 click", "frames 2");
        Assert.True(overview.activeSelf);
        Assert.Equal($"{home.CurrentSectorHP}/{home.MaxSectorHP}", overview.transform.Find("Fortify_progress/Label").GetComponent<UILabel>().text);
        Assert.Equal($"{home.LinkedSector.SectorStatCurrentFood}/{home.LinkedSector.SectorStatMaxFood}", overview.transform.Find("Resources/FoodResources").GetComponent<UILabel>().text);
        Game.Run("point \"AlliesShield_Sector01/Panel/SmallOverview/CloseButton\"", "mouse 0 click");
        Assert.False(overview.activeSelf);
        Assert.True(arrow.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnAttackOpensTheBattleScreenAndAWinSecuresTheSector()
    {
        Game.StartMap();
        // Every character with at least 38 Combat is selected with LeftShift clicks and dragged to
        // Sector02. They are also put on Attack through the wheel, before the turn ends into the
        // battle.
        var fighters = Game.People.Where(c => c.Stats.Combat >= 38).ToArray();
        Game.Click(Game.Token(fighters[0]));
        foreach (var c in fighters.Skip(1)) Game.Click(Game.Token(c), "LeftShift");
        Game.Drag(fighters[0], "Sector02");
        Game.ThroughTheWheel(typeof(AttackMapTask), fighters);
        int leadership = GameManager.Instance.CurrentLeadershipDisplay;
        int xp = fighters[0].XP;
        Game.EndTurnToBattle();
        Assert.NotNull(Game.Battle);
        var battle = Game.Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Attack, battle.InternalState.BattleType);
        // Attack is pressed at most 20 times, each press followed by 60 frames for the round to
        // play, and only until the battle has ended.
        for (int i = 0; i < 20 && !battle.HasEnded(); i++)
        {
            Game.Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        }
        Assert.Equal(BattleOutcome.Won, battle.InternalState.FinalOutcome);
        // The 2 leadership for the win is already counted while the result screen is still
        // showing.
        Assert.Equal(leadership + 2, GameManager.Instance.CurrentLeadershipDisplay);
        // The 200 frames after the close leave time for the battle screen to go away and for the
        // sector to turn Secured.
        Game.Run("send \"BattleScreen UI Root/Panel/WINBorder/CloseButton\" OnClick", "frames 200");
        Assert.Null(Game.Battle);
        Assert.Equal(HotspotState.Secured, Game.Sector("Sector02").State);
        Assert.True(fighters[0].XP > xp);
        Assert.Empty(Game.Errors);
    }

    // A horde (as Map6's scripted breach spawns it) strikes the home sector: withdrawing is refused in the first
    // round, allowed after it, and the sector is lost
    [Fact]
    public void WithdrawingFromADefenceAfterTheFirstRoundLosesTheSector()
    {
        Game.StartMap();
        // Six SuperBreachMonsterMap6 monsters put into Sector02 make the next turn's battle a
        // Defense of Sector01.
        var horde = new MonstersBag();
        horde.AddMonster(new SuperBreachMonsterMap6(), 6);
        Game.Sector("Sector02").SpawnNewEnemies(horde);
        Game.EndTurnToBattle();
        var battle = Game.Battle.GetOngoingBattle();
        Assert.Equal(BattleType.Defense, battle.InternalState.BattleType);
        // In the first round Withdraw is refused, and the battle screen stays open.
        Game.Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick");
        Assert.NotNull(Game.Battle);
        Game.Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        Assert.False(battle.HasEnded());
        // After one round of Attack, Withdraw ends the battle as Lost, and Sector01 falls to the
        // enemy.
        Game.Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick", "frames 2");
        Assert.Equal(BattleOutcome.Lost, battle.InternalState.FinalOutcome);
        Assert.Equal(HotspotState.Enemy, Game.Sector("Sector01").State);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void InABattleAnItemIsUsedThenTheCharacterWithdraws()
    {
        Game.StartMap();
        var leoric = Game.People.First(c => c.CharacterLogic is LeoricCharacter);
        // Leoric alone is sent against Sector02, with one FragGrenade in the inventory.
        Game.MoveTo(leoric, "Sector02");
        GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new FragGrenade());
        Game.EndTurnToBattle();
        var battle = Game.Battle.GetOngoingBattle();
        int enemies = battle.GetTotalEnemyPoints();
        int xp = leoric.XP;
        Game.Run("send \"BattleScreen UI Root/Panel/UseItemButton\" OnClick", "frames 2");
        // The battle's item list holds a single button, the grenade. Using it lowers the enemy
        // points and takes it out of the inventory.
        Game.Click(Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleScreenItemsListButton>()).gameObject);
        Game.Run("frames 2");
        Assert.True(battle.GetTotalEnemyPoints() < enemies);
        Assert.Empty(GameManager.Instance.GetUnequippedItems());
        Game.Run("send \"BattleScreen UI Root/Panel/AttackButton\" OnClick", "frames 60");
        Assert.False(battle.HasEnded());
        // One press of Attack plays a single round, leaving the battle at turn 2 and not ended.
        Assert.Equal(2, battle.BattleTurn);
        Game.Run("send \"BattleScreen UI Root/Panel/WithdrawButton\" OnClick", "frames 100");
        Assert.Equal(BattleOutcome.Lost, battle.InternalState.FinalOutcome);
        Assert.Null(Game.Battle);
        Assert.Equal(HotspotState.Enemy, Game.Sector("Sector02").State);
        // Withdrawing loses the battle, the sector stays Enemy and Leoric's XP is unchanged.
        Assert.Equal(xp, leoric.XP);
        Assert.Empty(Game.Errors);
    }
}
