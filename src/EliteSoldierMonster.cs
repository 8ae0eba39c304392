/*
 * Defines an elite soldier enemy with strength 15 on Normal and 18 on Hard, a localized name and
 * an image path; everything else uses the BaseMonster defaults.
 */
using IxveVel.Public;

public class EliteSoldierMonster : BaseMonster
{
	public EliteSoldierMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameEliteSoldier");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 15;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 18;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new EliteSoldierMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/EliteSoldier";
		}
	}
}
