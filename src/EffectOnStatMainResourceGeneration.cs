/*
 * A positive effect that adds a fixed amount to whichever stat type the caller passes in, so one
 * class serves several resource stats.
 */
using IxveVel.Public;

public class EffectOnStatMainResourceGeneration : EffectOnStatBase
{
	private readonly EffectOnStatType _type;
	private readonly int _amountGenerated;

	public EffectOnStatMainResourceGeneration(EffectOnStatType type, int amountGenerated)
	{
        _type = type;
		_amountGenerated = amountGenerated;
	}

	public override bool IsNegativeEffect { get { return false; } }

	public override UntranslatedText Description
	{
		get { return Text.Get("EffectOnStatGeneratedBySector", _amountGenerated); }
	}

	public override EffectOnStatType EffectType
	{
		// Returns the type given to the constructor, where the other effects here return a fixed
		// type.
		get { return _type; }
	}

	public override void ModifyValueInt(ref int v)
	{
		v += _amountGenerated;
	}
}
