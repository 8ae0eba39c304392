/*
 * Public types shared with gameplay code: dialog options with their handlers, resource kinds,
 * character stats and the tutorial step sequence.
 */
namespace IxveVel.Public
{
    public delegate void DialogActionHandler();

    /// <summary>
    /// Action is a parameterless handler, and the three flags are false in a default-constructed
    /// option.
    /// </summary>
    public struct DialogOption
    {
        public UntranslatedText Caption;
        public UntranslatedText Tooltip;
        public DialogActionHandler Action;
        public bool IsDefault;
        public bool IsCancel;
        public bool IsDisabled;
    }

    /// <summary>
    /// The order Food, Scraps, Leadership differs from SectorResourceType, so casting the
    /// underlying int between the two enums does not match kinds.
    /// </summary>
    public enum ResourceType
    {
        Food,
        Scraps,
        Leadership,
    }

    /// <summary>
    /// The values are explicit and not contiguous: 4 and 5 have no member, so casting those ints
    /// yields unnamed values, and None (0) is the default.
    /// </summary>
    public enum Stat
    {
        None = 0,
        Leadership = 1,
        Combat = 2,
        Mechanics = 3,
        Medicine = 6,
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, so the first member is the
    /// default. Inserting a member shifts every later value, which matters wherever values are
    /// compared or stored.
    /// </summary>
    public enum TutorialSequence
    {
        Toturial_Not_Started,
        Tutorial_Select_Cece,
        Tutorial_Select_Sector,
        Tutorial_End_Turn1,
        Tutorial_FirstCombat1,
        Tutorial_FirstCombat2,
        Tutorial_FirstCombat3,
        Tutorial_FirstCombat4,
        Tutorial_FirstCombat5,
        Tutorial_Break1,
        Tutorial_Pressure1,
        Tutorial_Pressure3,
        Tutorial_End_Turn2,
        Tutorial_SecondCombat1,
        Tutorial_SecondCombat2,
        Tutorial_SecondCombat3,
        Tutorial_Break2,
        Tutorial_End_Turn3,
        Tutorial_ThirdCombat,
        Tutorial_Healing1,
        Tutorial_Healing2,
        Tutorial_Healing4,
        Tutorial_Healing5,
        Tutorial_EndTurn4,
        Tutorial_Break3_Until_Tavern,
        Tutorial_Recruiting1,
        Tutorial_Recruiting2,
        Tutorial_Recruiting3,
        Tutorial_Recruiting4,
        Tutorial_Recruiting5,
        Tutorial_Break4_Until_Fortify,
        Tutorial_Fortify1,
        Tutorial_Fortify2,
        Tutorial_Fortify3,
        Tutorial_Fortify4,
        Tutorial_Break5,
        Tutorial_Map01_Intro_01,
        Tutorial_Map01_Intro_02,
        Tutorial_Map01_Rally_01,
        Tutorial_Map01_Rally_02,
        Tutorial_Map01_Rally_03,
        Tutorial_Map01_Rally_04,
        Tutorial_Map01_Food_01,
        Tutorial_Map01_Leadership_01,
        Tutorial_Map01_Scraps_01,
        Seq999_TutorialEnded,
    }
}
