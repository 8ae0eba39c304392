/*
 * A positive effect that adds a fixed amount to the global leadership stat, the same amount shown
 * in its description.
 */
using IxveVel.Public;

public class EffectOnStatTavernLeadership : EffectOnStatBase
{
    private readonly int _amountGenerated;

    public EffectOnStatTavernLeadership(int amountGenerated)
    {
        _amountGenerated = amountGenerated;
    }

    public override bool IsNegativeEffect { get { return false; } }

    public override UntranslatedText Description
    {
        get { return Text.Get("EffectOnStatTavernLeadership",_amountGenerated); }
    }

    public override EffectOnStatType EffectType
    {
        get { return EffectOnStatType.LeadershipGlobal; }
    }

    public override void ModifyValueInt(ref int v)
    {
        // For example, leadership 5 with amount 2 becomes 7.
        v += _amountGenerated;
    }
}
