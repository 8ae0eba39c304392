/*
 * Defines a large swarm enemy with strength 60 on Normal and 80 on Hard. It reuses
 * WarlordMonster's token image path and keeps all the BaseMonster defaults.
 */
using IxveVel.Public;

public class JeanClaudeVanSwarmMonster : BaseMonster
{
	public JeanClaudeVanSwarmMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameJeanClaudeVanSwarm");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 60;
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
		return new JeanClaudeVanSwarmMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/TokenSuperSwarm";
		}
	}
}
