/*
 * Defines a warlord enemy with strength 80 on Normal and 100 on Hard that cannot be integrated in
 * the map. Each construction, including one through Clone, logs a warning unless a
 * DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap scope is open.
 */
using IxveVel.Public;

public class WarlordMonster : BaseMonster
{
	public WarlordMonster() : base()
	{
		if (!DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap.IsInScope(  ))
			DebugUtils.LogWarning("WarlordMonster should not be used!");
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameWarlord");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 80;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 100;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new WarlordMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/TokenSuperSwarm";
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
