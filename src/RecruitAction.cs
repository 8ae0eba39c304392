/*
 * Tavern recruit actions: one subclass for each character level from 1 to 10, each fixing
 * RecruitLevel and an ActionCost. The shared base handles visibility and availability. Both derive
 * a window of up to three recruitable levels from the current map's level cap and show only the
 * actions inside it. While GameState allows recruiting, actions are enabled from the lowest level
 * of the window upward, one level per secured tavern.
 */
using System;
using UnityEngine;
using IxveVel.Public;

public abstract class RecruitAction : BaseGameplayAction
{
    /// <summary>
    /// The level this action offers. It is checked against the window from GetMinMaxLevelsToRecruit
    /// and shown in the display name.
    /// </summary>
    public abstract int RecruitLevel { get; }

    protected RecruitAction()
    {
    }

    public override GameplayActionType ActionType { get { return GameplayActionType.TavernAction; } }

    /// <summary>
    /// The top of the window is the map cap minus one and the bottom is up to two levels lower,
    /// both clamped to at least 1. A cap of 6 gives 3..5, a cap of 3 gives 1..2, and a cap of 2 or
    /// less gives 1..1. It reads GameState.Instance, so a game state must exist before calling it.
    /// </summary>
    private void GetMinMaxLevelsToRecruit(out int minLevel, out int maxLevel)
    {
        // The maximum cap varies depending on the current map
        maxLevel = Mathf.Max(GameConfig.GetLevelCapForMap(GameState.Instance.CurrentMapLevel) - 1, 1);
        // The minimum level is always 2 levels below the max level
        minLevel = Mathf.Max(maxLevel - 2, 1);

        DebugUtils.Assert(maxLevel >= minLevel, "minLevel should be higher or equal than maxLevel!");
    }

    public override bool IsVisible
    {
        get
        {
            int max, min;
            // Out arguments bind by position, so min receives minLevel and max receives maxLevel.
            GetMinMaxLevelsToRecruit(out min, out max);
            // This loop is equivalent to checking min <= RecruitLevel <= max. Inside that range,
            // the base class visibility still has the final say.
            for (int i = min; i <= max; ++i)
            {
                // We're visible if we're one of the possible levels to be recruited
                if (i == RecruitLevel)
                {
                    return base.IsVisible;
                }
            }

            return false;
        }
    }

    public override bool IsEnabled
    {
        get
        {
            // Should be visible, should also have a slot available
            if (!GameState.Instance.CanRecruit || !IsVisible)
            {
                // Fails when recruiting is blocked in GameState or the level is outside the
                // window, regardless of taverns.
                return false;
            }

            int max, min;
            GetMinMaxLevelsToRecruit(out min, out max);

            // Each secured tavern unlocks one level of the window, counted from the window's
            // lowest level.
            int totalSecuredTaverns = GameState.Instance.GetNumberOfSecuredSpecialBuildingsForType<Tavern>();
            // 1-based position within the window. When the loop reaches RecruitLevel, this equals
            // RecruitLevel - min + 1.
            int currentCheckedLevel = 1;
            // The recruit action for one level remains enabled only as long as we have the tavern slots to recruit it
            for (int i = min; i <= max; ++i)
            {
                // Check if we're the one being disabled
                if (i == RecruitLevel)
                {
                    // If so check if we're blocked by the rule or currentlevels <= number of slot in our building
                    if (currentCheckedLevel <= totalSecuredTaverns)
                    {
                        // Example with window 3..5 and 2 secured taverns: level 3 is at position 1
                        // and level 4 at position 2, so both are enabled. Level 5 is at position 3
                        // and falls through to false. With no secured taverns, every level is
                        // disabled.
                        return true;
                    }
                    break;
                }
                else
                {
                    ++currentCheckedLevel;
                }
            }

            return false;
        }
    }

    public override UntranslatedText DisplayName
    {
        get
        {
            // The level number is the format argument of the RecruitActionDisplayName text.
            return Text.Get("RecruitActionDisplayName", RecruitLevel);
        }
    }

    public override GameplayActionEffectType EffectType { get { return GameplayActionEffectType.ConsumableInstant; } }

    public override void PerformAction(IHotspotState originatingRoom)
    {
        // These preconditions are checked only by assertions. The same CanRecruit flag is the
        // first condition in IsEnabled.
        DebugUtils.Assert(RecruitLevel > 0, "should have at least 1 level!");
        DebugUtils.Assert(GameState.Instance.CanRecruit, "should be able to recruit!");
    }
}

public class RecruitActionLevel1 : RecruitAction
{
    public RecruitActionLevel1()
    {
    }

    /// <summary>
    /// Level 1 is in the window only while the map cap is 4 or less, because a higher cap lifts the
    /// window's bottom above 1.
    /// </summary>
    public override int RecruitLevel
    {
        get { return 1; }
    }

    /// <summary>
    /// Cost rises by 5 per level as 25 + 5 × RecruitLevel, giving 30 here and 75 at level 10.
    /// Normal and Hard share the same value.
    /// </summary>
    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 30;
                case DifficultyLevels.Hard:
                    return 30;
                default:
                    // Any DifficultyLevels value other than Normal and Hard throws, so a new
                    // difficulty needs a case in all ten subclasses.
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel2 : RecruitAction
{
    public RecruitActionLevel2()
    {
    }

    public override int RecruitLevel
    {
        get { return 2; }
    }

    /// <summary>
    /// 25 + 5 × 2 = 35, identical for both handled difficulties.
    /// </summary>
    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 35;
                case DifficultyLevels.Hard:
                    return 35;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel3 : RecruitAction
{
    public RecruitActionLevel3()
    {
    }

    public override int RecruitLevel
    {
        get { return 3; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 40;
                case DifficultyLevels.Hard:
                    return 40;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel4 : RecruitAction
{
    public RecruitActionLevel4()
    {
    }

    public override int RecruitLevel
    {
        get { return 4; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 45;
                case DifficultyLevels.Hard:
                    return 45;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel5 : RecruitAction
{
    public RecruitActionLevel5()
    {
    }

    public override int RecruitLevel
    {
        get { return 5; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 50;
                case DifficultyLevels.Hard:
                    return 50;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel6 : RecruitAction
{
    public RecruitActionLevel6()
    {
    }

    public override int RecruitLevel
    {
        get { return 6; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 55;
                case DifficultyLevels.Hard:
                    return 55;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel7 : RecruitAction
{
    public RecruitActionLevel7()
    {
    }

    public override int RecruitLevel
    {
        get { return 7; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 60;
                case DifficultyLevels.Hard:
                    return 60;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel8 : RecruitAction
{
    public RecruitActionLevel8()
    {
    }

    public override int RecruitLevel
    {
        get { return 8; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 65;
                case DifficultyLevels.Hard:
                    return 65;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel9 : RecruitAction
{
    public RecruitActionLevel9()
    {
    }

    public override int RecruitLevel
    {
        get { return 9; }
    }

    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 70;
                case DifficultyLevels.Hard:
                    return 70;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}

public class RecruitActionLevel10 : RecruitAction
{
    public RecruitActionLevel10()
    {
    }

    public override int RecruitLevel
    {
        get { return 10; }
    }

    /// <summary>
    /// Top of the cost scale at 25 + 5 × 10 = 75. The base class shows this action only for map
    /// caps from 11 to 13, where 10 lies inside the window.
    /// </summary>
    public override int ActionCost
    {
        get
        {
            switch (GameState.Instance.DifficultyLevel)
            {
                case DifficultyLevels.Normal:
                    return 75;
                case DifficultyLevels.Hard:
                    return 75;
                default:
                    throw new Exception("Unhandled difficulty level!");
            }
        }
    }
}
