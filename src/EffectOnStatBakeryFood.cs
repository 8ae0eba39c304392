/*
 * A positive stat effect that adds a fixed amount to the food generated in a sector, the same
 * amount shown in its description.
 */
using IxveVel.Public;

public class EffectOnStatBakeryFood : EffectOnStatBase
{
	private readonly int _amountGenerated;

	public EffectOnStatBakeryFood(int amountGenerated)
	{
		_amountGenerated = amountGenerated;
	}

	public override bool IsNegativeEffect { get { return false; } }

	public override UntranslatedText Description
	{
		get { return Text.Get("EffectOnStatBakeryFood", _amountGenerated); }
	}

	public override EffectOnStatType EffectType
	{
		get { return EffectOnStatType.FoodGeneratedInSector; }
	}

	public override void ModifyValueInt(ref int v)
	{
		// For example, sector food 6 with amount 2 becomes 8.
		v += _amountGenerated;
	}
}
