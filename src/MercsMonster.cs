/*
 * Defines a mercenary enemy with strength 12 on Normal and 15 on Hard that cannot be integrated in
 * the map. Each construction, including one through Clone, logs a warning unless a
 * DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap scope is open.
 */
using IxveVel.Public;

public class MercsMonster : BaseMonster
{
	public MercsMonster() : base()
	{
		if (!DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap.IsInScope(  ))
			DebugUtils.LogWarning("MercsMonster should not be used!");
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameMercenary");
		}
	}


	public override int NormalDifficultyStrength
	{
		get
		{
			return 12;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 15;
		}
	}


	public override IMonsterLogic Clone()
	{
		return new MercsMonster();
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/TokenEnemiesMercenary";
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
