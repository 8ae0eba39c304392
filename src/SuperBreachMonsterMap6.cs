/*
 * Defines a breach enemy with fixed strengths of 30 on Normal and 40 on Hard. It shares
 * SuperBreachMonster's name and image, advances toward the frontlines within 20 sectors and cannot
 * be integrated in the map.
 */
using IxveVel.Public;

public class SuperBreachMonsterMap6 : BaseMonster
{
	public SuperBreachMonsterMap6() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameSuperBreach");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 30;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 40;
		}
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/SurpriseAttack";
		}
	}


	public override IMonsterLogic Clone()
	{
		return new SuperBreachMonsterMap6();
	}


	public override int AutoMoveTowardFrontlinesIfLessThanXSectorsAway
	{
		get
		{
			return 20;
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
