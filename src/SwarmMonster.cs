/*
 * Defines the weakest enemy here, a swarm with strength 4 on Normal and 5 on Hard. All other
 * behavior uses the BaseMonster defaults.
 */
using IxveVel.Public;

public class SwarmMonster : BaseMonster
{
	public SwarmMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameSwarm");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 4;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 5;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new SwarmMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/Swarm";
		}
	}
}
