/*
 * Defines an enemy with strength 70 on Normal and 80 on Hard that reports it cannot be integrated
 * in the map. It derives from BaseMonster, not SpecialMonster, so it is neither unique nor
 * stationary.
 */
using IxveVel.Public;

public class IvarDemeryon : BaseMonster
{
	public IvarDemeryon() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("IvarDemeryon");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 70;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 80;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new IvarDemeryon();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Characters/Tokens/TokenEnemyLord";
		}
	}


	public override bool CanBeIntegratedInMap
	{
		get
		{
			return false;
		}
	}
}
