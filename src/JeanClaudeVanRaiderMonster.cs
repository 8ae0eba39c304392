/*
 * Defines a raider-type enemy with strength 40 on Normal and 50 on Hard. It shares its image path
 * with MercsMonster but, unlike it, keeps map integration enabled.
 */
using IxveVel.Public;

public class JeanClaudeVanRaiderMonster : BaseMonster
{
	public JeanClaudeVanRaiderMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameJeanClaudeVanRaider");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 40;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 50;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new JeanClaudeVanRaiderMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/TokenEnemiesMercenary";
		}
	}
}
