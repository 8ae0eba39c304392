/// <summary>
/// These are plain game enums for automated UI, battles, characters, economy, hotspots and turn
/// flow. Most members take implicit values from 0 in declaration order, so the first member is each
/// type's default and reordering members changes their numbers. AggroType alone sets explicit
/// values, 0 and 2, so 1 has no name and casting 1 yields an unnamed value.
/// </summary>
public enum AggroType
{
    Stationary = 0,
    Normal = 2,
}

public enum AutoButtonType
{
    EndOfTurnButton,
    ItemsListButton,
    CharactersListButton,
    ContinueVictoryOrDefeat,
    TransitionScreenNextButton,
    ObjectiveScreenButton,
    LoadAutosave,
    LoadGame,
    MainMenu,
    RestartLevel,
    CharacterScreen,
    CloseCharacterScreen,
    CloseReportScreen,
    CraftingScreenModalYes,
    CraftingScreenModalNo,
}

public enum AutoTooltipType
{
    LeadershipTooltip,
    FoodTooltip,
    ScrapsTooltip,
    CombatSkill,
    LeadershipSkill,
    MechanicSkill,
    AcademicSkill,
}

public enum BattleOutcome
{
    Unknown,
    Won,
    Lost,
}

public enum BattleType
{
    Attack,
    Defense,
}

public enum CharacterHealth
{
    Healthy,
    Dead,
}

public enum CharacterSelectionMode
{
    Disabled,
    Select,
    Dismiss,
}

public enum DifficultyLevels
{
    Normal,
    Hard,
}

public enum EffectOnStatType
{
    SectorDefense,
    FoodGlobal,
    LeadershipGlobal,
    ScrapsGlobal,
    FoodGeneratedInSector,
    LeadershipGeneratedInSector,
    ScrapsGeneratedInSector,
    CharacterStatCombat,
    CharacterStatMechanics,
    CharacterStatLeadership,
    CharacterStatWork,
    CharacterStatAcademics,
}

public enum EnergyMode
{
    FullCapacity,
    UnderCapacity,
    OutOfSteam,
}

public enum EquipSlot
{
    CantEquip,
    CharacterOneSlot,
    CharacterTwoSlots,
}

public enum GameplayActionEffectType
{
    ConsumableInstant,
    OngoingDuringUpkeep,
}

public enum GameplayActionType
{
    BarrackAction,
    WarRoomAction,
    TechAction,
    TavernAction,
}

public enum Gender
{
    Male,
    Female,
}

public enum GenericCharacterArchetype
{
    Combatant,
    Mechanic,
    Leader,
    Medic,
}

/// <summary>
/// Secured is 0, so a default-initialised HotspotState reads as Secured.
/// </summary>
public enum HotspotState
{
    Secured,
    Discovered,
    Enemy,
}

public enum ItemType
{
    EquipCharacter,
    BattleConsumable,
}

public enum LabelAutoTextType
{
    EndOfTurnCaption,
    CurrentFood,
    CurrentScraps,
    CurrentLeadership,
    HUDCombat,
    HUDLeadership,
    HUDMechanic,
    HUDAcademic,
    /// <summary>
    /// There is one transition label per map step, from map 0 to 1 through map 6 to 7.
    /// </summary>
    Transition_Map0_to_1,
    Transition_Map1_to_2,
    Transition_Map2_to_3,
    Transition_Map3_to_4,
    Transition_Map4_to_5,
    Transition_Map5_to_6,
    Transition_Map6_to_7,
}

/// <summary>
/// Members are declared from least to most risk, so comparing their underlying values ranks them by
/// risk.
/// </summary>
public enum SafetyLevelForBattle
{
    Safe,
    LowRisk,
    MediumRisk,
    HighRisk,
}

/// <summary>
/// Normal has value 1, between Red (0) and Green (2).
/// </summary>
public enum StatColor
{
    Red,
    Normal,
    Green,
}

/// <summary>
/// Values run from 0 for Init to 6 for Report; IReceivesGameEvents phase callbacks receive these
/// values.
/// </summary>
public enum TurnPhase
{
    Init,
    PlayerActions,
    EndOfTurn,
    PrepareBattles,
    ManageBattles,
    Upkeep,
    Report,
}
