/*
 * Shared base for stat effects: subclasses give the flag, description and stat type, and
 * ModifyValueInt leaves the value unchanged unless overridden.
 */
using IxveVel.Public;
using UnityEngine.Rendering;

public abstract class EffectOnStatBase : IEffectOnStat
{
    public abstract bool IsNegativeEffect { get; }
    public abstract UntranslatedText Description { get; }
    public abstract EffectOnStatType EffectType { get; }

    protected EffectOnStatBase()
    {
    }

    public virtual void ModifyValueInt(ref int v)
    {
    }
}
