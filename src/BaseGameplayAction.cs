/*
 * Provides a base for gameplay actions: subclasses must supply the display name, action type,
 * effect type and cost, while IsEnabled and IsVisible default to true and PerformAction does
 * nothing unless overridden.
 */
using IxveVel.Public;
using UnityEngine.UI;

public abstract class BaseGameplayAction : IGameplayAction
{
    public abstract UntranslatedText DisplayName
    {
        get;
    }

    public abstract GameplayActionType ActionType
    {
        get;
    }

    public abstract GameplayActionEffectType EffectType
    {
        get;
    }

    public abstract int ActionCost
    {
        get;
    }

    public virtual bool IsEnabled
    {
        get
        {
            return true;
        }
    }

    public virtual bool IsVisible
    {
        get
        {
            return true;
        }
    }

    public virtual void PerformAction(IHotspotState originatingRoom)
    {
        // nothing done in base class
    }
}
