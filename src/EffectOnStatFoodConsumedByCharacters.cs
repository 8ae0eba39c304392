/*
 * A negative stat effect that subtracts a fixed amount from the global food stat; the one stored
 * amount feeds both the description and ModifyValueInt.
 */
using IxveVel.Public;

public class EffectOnStatFoodConsumedByCharacters : EffectOnStatBase
{
	private readonly int _amountConsumed;

	public EffectOnStatFoodConsumedByCharacters(int amountConsumed)
	{
		_amountConsumed = amountConsumed;
	}

	public override bool IsNegativeEffect { get { return true; } }

	public override UntranslatedText Description
	{
		get { return Text.Get("EffectOnStatFoodConsumedByCharacters", _amountConsumed); }
	}

	public override EffectOnStatType EffectType
	{
		get { return EffectOnStatType.FoodGlobal; }
	}

	public override void ModifyValueInt(ref int v)
	{
		// For example, food 10 with amount 3 becomes 7.
		v -= _amountConsumed;
	}
}
