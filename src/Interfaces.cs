/*
 * These are the contracts through which gameplay code reaches game state: characters, items,
 * monsters, hotspots, battles, events and triggers. State interfaces expose data and the methods
 * that change it. Logic interfaces extend IGameplayElementLogic and hold per-kind behaviour.
 * Character, item and monster logic each point back to their state through a settable property.
 * Characters, hotspots, items, monsters and the game itself extend IDataState, so each can carry
 * extra values under string tokens. ITrigger joins game-wide turn events with per-hotspot events
 * and is bound to one hotspot through SetHotspot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

/// <summary>
/// A read-only view of one battle. Enemies come as a MonstersBag and allies as a character list.
/// The room the enemies came from is kept apart from BattleLocation. DoesBattleTrigger takes a flag
/// for whether fortifications count, and FinalOutcome uses BattleOutcome, whose zero value is
/// Unknown.
/// </summary>
public interface IBattleState
{
    MonstersBag Enemies { get; }
    IList<ICharacterState> Allies { get; }
    IHotspotState BattleLocation { get; }
    IHotspotState EnemiesOriginRoom { get; }
    BattleType BattleType { get; }
    bool DoesBattleTrigger(bool considerFortifications);
    BattleOutcome FinalOutcome { get; }
}

/// <summary>
/// This is slot-based equipment. NumberOfItemSlots is the capacity and NumberOfFreeSlots what is
/// left of it, and CanEquipItem is the check available before EquipItem. GetEquippedItem looks an
/// item up by a System.Type instead of by instance.
/// </summary>
public interface ICanAttachItems
{
    IEnumerable<IItemState> GetEquippedItems();
    IItemState GetEquippedItem(Type t);
    bool CanEquipItem(IItemState item);
    void EquipItem(IItemState item);
    void UnequipItem(IItemState item);
    int NumberOfItemSlots { get; }
    int NumberOfFreeSlots { get; }
}

/// <summary>
/// The behaviour side of a character. CharacterState is settable, so the logic object and its state
/// can be linked in either order. CustomLevelUp receives the new level number.
/// </summary>
public interface ICharacterLogic : IGameplayElementLogic
{
    ICharacterState CharacterState { get; set; }
    CharacterStartingInfo GenerateCharacterStartingInfo();
    bool IsSpecial { get; }
    void CustomLevelUp(int newLevel);
}

/// <summary>
/// The state side of a character, combining equipment slots with token-keyed data. Every property
/// here is get-only, so HP, XP, level and stats change only through methods such as ModifyHPs,
/// GainXP, SetStat, IncrementStat and AutoLevel. Health has just two values, Healthy and Dead.
/// </summary>
public interface ICharacterState : ICanAttachItems, IDataState
{
    ICharacterLogic CharacterLogic { get; }
    ICharacterStatistics Stats { get; }
    CharacterStartingInfo CharacterInfo { get; }
    Texture FullBodyTexture { get; }
    Texture FaceTexture { get; }
    CharacterHealth Health { get; }
    int CurrentHP { get; }
    void ModifyHPs(int amount);
    void Kill();
    IHotspotState GetLocation();
    void UpdateCharacterName(UntranslatedText newName);
    int CharacterLevel { get; }
    int XP { get; }
    void GainXP(int amount);
    void SetStat(Stat stat, int value);
    void IncrementStat(Stat stat, int amount);
    void AutoLevel(int targetLevel);
}

/// <summary>
/// The four named getters cover the non-None members of Stat, and GetStat reads any of them by
/// enum. GetStatColor takes a stat plus an already calculated value and returns Red, Normal or
/// Green.
/// </summary>
public interface ICharacterStatistics
{
    int Leadership { get; }
    int Combat { get; }
    int Mechanics { get; }
    int Medicine { get; }
    int GetStat(Stat type);
    StatColor GetStatColor(Stat statType, int calculatedStat);
    void SetStat(Stat stat, int value);
    void AddToStat(Stat stat, int amount);
}

/// <summary>
/// Values are stored as object, so callers cast what GetData returns. HasData lets a caller test a
/// token before reading it, and ClearDataToken removes one token.
/// </summary>
public interface IDataState
{
    bool HasData(string idToken);
    void StoreData(string idToken, object data);
    object GetData(string idToken, object defaultValue);
    void ClearDataToken(string idToken);
}

/// <summary>
/// Unlike IRandomEvent, CanTrigger and Trigger take no arguments. The event exposes the hotspot it
/// settled on through ChosenHotspot.
/// </summary>
public interface IDeusExEvent
{
    void Trigger();
    float RelativeTriggerChance { get; }
    bool CanTrigger();
    IHotspotState ChosenHotspot { get; }
}

/// <summary>
/// ModifyValueInt rewrites the value in place through ref, so several effects can be applied one
/// after another to the same int. EffectType names the targeted stat, whether global, per-sector or
/// per-character.
/// </summary>
public interface IEffectOnStat
{
    bool IsNegativeEffect { get; }
    UntranslatedText Description { get; }
    EffectOnStatType EffectType { get; }
    void ModifyValueInt(ref int v);
}

/// <summary>
/// A single entry point to the running game: people, resources, hotspots, pending attacks, story
/// dialogs, sound, camera and scene changes. Resources change through the ModifyCurrent methods
/// with an int amount and are read back through the Display getters. FindTriggerByType and
/// GetNumberOfSecuredSpecialBuildingsForType are generic and constrained to ITrigger and
/// SpecialBuildingBase.
/// </summary>
public interface IGameState : IDataState
{
    IGameLogic GameLogic { get; }
    IEnumerable<ICharacterState> GetPeopleList();
    ICharacterState FindCharacterByType(Type logicClassType);
    T FindTriggerByType<T>() where T : ITrigger;
    int PeopleCount { get; }
    int TotalPeopleStats { get; }
    IEnumerable<ICharacterState> GetCharactersForHost(ICharacterHostComponent host);
    int CurrentTurn { get; }
    void QueueStoryDialog(DialogScreen dialog);
    void InsertStoryDialog(DialogScreen dialog);
    void AddResources(ResourcesBag newResources);
    void AddPerson(ICharacterState recruit, IHotspotState hotspot);
    /// <summary>
    /// This overload also takes a level for the recruit.
    /// </summary>
    void AddPerson(ICharacterState recruit, IHotspotState hotspot, int level);
    void TeleportPerson(ICharacterState person, IHotspotState hotspot);
    void SetCharacterIdle(ICharacterState character);
    void RemovePerson(ICharacterState removedPerson);
    void VisitAllHotspots(VisitRoomAction action, bool mainHotspotsOnly);
    void AddPendingAttack(IHotspotState attackedRoom, IEnumerable<ICharacterState> attackers, BattleType battleType);
    void AddPendingAttack(IHotspotState attackedRoom, IEnumerable<ICharacterState> attackers, BattleType battleType, MonstersBag monsters);
    bool CheatsEnabled { get; }
    ICharacterState CreateCharacter(ICharacterLogic characterLogic);
    IItemState CreateItemAndAddItemToGlobalInventory(IItemLogic itemLogic);
    bool IsOutOfFood { get; }
    bool CanRecruit { get; }
    int CurrentFoodDisplay { get; }
    int CurrentScrapsDisplay { get; }
    int CurrentLeadershipDisplay { get; }
    void ModifyCurrentFood(int amount);
    void ModifyCurrentScraps(int amount);
    void ModifyCurrentLeadership(int amount);
    ISoundObject PlaySoundFX(AudioClip clip);
    void StopSoundFX(ISoundObject sound);
    void StartScene(string sceneName);
    /// <summary>
    /// Each ZoomToRoom overload returns an int handle that UnzoomRoom takes, so a caller must keep
    /// the handle to undo that zoom.
    /// </summary>
    int ZoomToRoom(ZoomInfo info);
    int ZoomToRoom(IHotspotState room);
    int ZoomToRoom(IEnumerable<IHotspotState> room);
    void UnzoomRoom(int zoomCommandHandle);
    void StopZoomTransitions();
    void CameraShake(float duration);
    /// <summary>
    /// These return IEnumerator, the type StartCoroutine accepts, so they can be run as coroutines.
    /// </summary>
    IEnumerator RotateMonsterStrengthTextBeforeValueChange(IHotspotState room);
    IEnumerator RotateMonsterStrengthTextAfterValueChange(IHotspotState room);
    void StartCoroutine(IEnumerator routine);
    void CoroutineEnd();
    bool IsTutorialMap { get; }
    bool IsMap01 { get; }
    void InvalidateUIValues();
    /// <summary>
    /// The delegate is asked room by room whether a hotspot may be picked.
    /// </summary>
    void SelectRoomAndPerformAction(ActionsSequence action, ValidRoomSelectionDelegate selectionCriteria);
    IHotspotState GetLastSelectedRoom();
    void SelectPointAndPerformAction(ActionsSequence action);
    /// <summary>
    /// Returns a nullable Vector2, so callers must handle the case with no value.
    /// </summary>
    Vector2? GetLastSelectedPoint();
    /// <summary>
    /// Options are a params array, so they can be listed inline or left out.
    /// </summary>
    void ShowSimplePopup(UntranslatedText title, UntranslatedText message, int id, int width, int height, params DialogOption[] options);
    float CameraOrthoSize { get; set; }
    void ClearRemainingBattles();
    void SetupResources(ResourcesBag resources);
    int GetNumberOfSecuredSpecialBuildingsForType<T>() where T : SpecialBuildingBase;
    MapLevels CurrentMapLevel { get; }
    DifficultyLevels DifficultyLevel { get; }
    void WinMap();
    IDataState CurrentMapData { get; }
    bool IsOldManQuestEnabled { get; }
}

/// <summary>
/// An action a room can offer, with an int ActionCost. ActionType ties it to a building kind, and
/// EffectType says whether it applies at once or during each upkeep. PerformAction receives the
/// room it starts from.
/// </summary>
public interface IGameplayAction
{
    UntranslatedText DisplayName { get; }
    GameplayActionType ActionType { get; }
    GameplayActionEffectType EffectType { get; }
    int ActionCost { get; }
    bool IsEnabled { get; }
    bool IsVisible { get; }
    void PerformAction(IHotspotState originatingRoom);
}

/// <summary>
/// A map sector: its enemies, state, HP and neighbours. CurrentSectorHP is settable while
/// MaxSectorHP is read-only. GetAllCharacters returns an indexable List, unlike the neighbour
/// properties, which are IEnumerable. SpawnNewEnemies has an overload with a flag for the spawning
/// notification.
/// </summary>
public interface IHotspotState : IDataState, ICharacterHostComponent
{
    MonstersBag EnemiesInSector { get; }
    void SetAsEnemyTerritory(MonstersBag monsters);
    void SpawnNewEnemies(MonstersBag bag);
    void SpawnNewEnemies(MonstersBag bag, bool displaySpawningNotification);
    HotspotState State { get; }
    void UpdateState(HotspotState newState);
    int CurrentSectorHP { get; set; }
    int MaxSectorHP { get; }
    List<ICharacterState> GetAllCharacters();
    IEnumerable<IHotspotState> AdjacentSectors { get; }
    IEnumerable<IHotspotState> AdjacentEnemySectors { get; }
    void RemoveFogOfWar();
    bool IsStationary { get; set; }
    ITrigger GetTriggerForType(Type type);
}

/// <summary>
/// Per-kind item rules: a stat bonus through PrimaryStatModified and PrimaryStatModifier,
/// ArmorFactor, uses, scrap cost and crafting data. Use receives the ongoing battle, which offers
/// only MakeEnemySkipTurn and DamageHP.
/// </summary>
public interface IItemLogic : IGameplayElementLogic
{
    IItemState ItemState { get; set; }
    UntranslatedText DisplayName { get; }
    UntranslatedText ItemDescription { get; }
    Texture2D ItemImage { get; }
    ItemType ItemType { get; }
    EquipSlot EquipSlot { get; }
    Stat PrimaryStatModified { get; }
    int PrimaryStatModifier { get; }
    int ArmorFactor { get; }
    bool CanBeEquipedOnCharacter(ICharacterState character);
    bool CanMergeUses { get; }
    void Use(IOngoingBattleState battle);
    int NumberOfUses { get; }
    int CostInScraps { get; }
    bool CanBeCrafted { get; }
    MapLevels MapLevelWhereBlueprintIsFound { get; }
    int CraftingProgressionPoints { get; }
    bool CanMultiEquip { get; }
}

/// <summary>
/// A single item instance. NumberOfUsesLeft sits beside NumberOfUses on its logic, and SlotsNeeded
/// counts against a holder's free slots.
/// </summary>
public interface IItemState : IDataState
{
    IItemLogic ItemLogic { get; }
    int SlotsNeeded { get; }
    int NumberOfUsesLeft { get; }
    void Use(IOngoingBattleState battle);
    bool IsCombatItem { get; }
}

/// <summary>
/// Strength is given once for each of the two DifficultyLevels members, Normal and Hard.
/// </summary>
public interface IMonsterLogic : IGameplayElementLogic
{
    IMonsterState MonsterState { get; set; }
    UntranslatedText DisplayName { get; }
    int StaticCombatSkill { get; }
    bool IsUnique { get; }
    bool CanMoveAround { get; }
    string NormalImagePath { get; }
    int NormalDifficultyStrength { get; }
    int HardDifficultyStrength { get; }
    int AutoMoveTowardFrontlinesIfLessThanXSectorsAway { get; }
    bool CanBeIntegratedInMap { get; }
}

public interface IMonsterState : IDataState
{
    IMonsterLogic MonsterLogic { get; }
    int CurrentHP { get; }
    IMonsterState Clone();
}

/// <summary>
/// These are the only battle operations open to item use; DamageHP takes an int named percent.
/// </summary>
public interface IOngoingBattleState
{
    void MakeEnemySkipTurn();
    void DamageHP(int percent);
}

/// <summary>
/// Unlike IDeusExEvent, this event is triggered with a location and a character, and CanTrigger is
/// checked per character.
/// </summary>
public interface IRandomEvent
{
    void Trigger(IHotspotState location, ICharacterState character);
    float RelativeTriggerChance { get; }
    bool CanTrigger(ICharacterState character);
}

/// <summary>
/// The phase callbacks receive both the turn number and the TurnPhase.
/// </summary>
public interface IReceivesGameEvents
{
    void OnNewTurnStart(int turn);
    void OnTurnPhaseStart(int turn, TurnPhase phase);
    void OnTurnPhaseEnd(int turn, TurnPhase phase);
}

public interface IReceivesHotspotEvents
{
    void OnStateChange(HotspotState oldState, HotspotState newState);
    void OnBeforeBattleGlobal();
    void OnBattleOutcome(IBattleState battle);
    void OnNewTurnStart();
    void OnUpkeep();
    void OnCharactersAssignationChangeInSector();
    /// <summary>
    /// Returns nothing and takes a List, so any effects it gathers go into that list.
    /// </summary>
    void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list);
}

/// <summary>
/// Spawns when a room is discovered and during upkeep. The upkeep call returns an int and takes a
/// testOnly flag.
/// </summary>
public interface ISpawner : IGameplayElementLogic
{
    void SpawnOnDiscovery(IHotspotState room);
    int SpawnDuringUpkeepPhase(IHotspotState room, bool testOnly);
}

public interface ITrigger : IGameplayElementLogic, IReceivesGameEvents, IReceivesHotspotEvents
{
    void SetHotspot(IHotspotState hotspot);
    IHotspotState GetHotspot();
}
