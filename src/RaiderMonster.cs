/*
 * Defines the basic raider enemy with strength 10 on Normal and 12 on Hard. Map placement,
 * movement and uniqueness all use the base defaults.
 */
using IxveVel.Public;

public class RaiderMonster : BaseMonster
{
	public RaiderMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameRaider");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 10;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 12;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new RaiderMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/Raider";
		}
	}
}
