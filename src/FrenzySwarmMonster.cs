/*
 * Defines a frenzy swarm enemy with strength 20 on Normal and 25 on Hard. Clone builds a fresh
 * instance, so the copy starts with no MonsterState set.
 */
using IxveVel.Public;

public class FrenzySwarmMonster : BaseMonster
{
	public FrenzySwarmMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameFrenzySwarm");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 20;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 25;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new FrenzySwarmMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/TokenSwarmFrenzy";
		}
	}
}
