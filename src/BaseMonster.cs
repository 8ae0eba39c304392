/*
 * Base for enemy definitions: subclasses give a localized name, an image path and a strength for
 * each difficulty, and StaticCombatSkill picks one of those strengths from the global difficulty.
 * The virtual flags default to a monster that can be placed on the map, is not unique, moves and
 * never advances on its own.
 */
using IxveVel.Public;

public abstract class BaseMonster: IGameplayElementLogic, IMonsterLogic
{
	public abstract UntranslatedText DisplayName
	{
		get;
	}


	public IMonsterState MonsterState
	{
		get
		{
			return _monsterState;
		}
		set
		{
			_monsterState = value;
		}
	}


	[DoNotPersist]
	private IMonsterState _monsterState;


	public virtual bool CanBeIntegratedInMap
	{
		get
		{
			return true;
		}
	}


	public int StaticCombatSkill
	{
		get
		{
			// The global difficulty is read on every call, so the value follows later difficulty
			// changes. Normal returns NormalDifficultyStrength and Hard returns
			// HardDifficultyStrength; any other level throws.
			switch (IxveVel.Public.GameState.Instance.DifficultyLevel)
			{
				case DifficultyLevels.Normal: return NormalDifficultyStrength;
				case DifficultyLevels.Hard: return HardDifficultyStrength;
				default:
					throw new System.Exception("Unhandled difficulty level!");
			}
		}
	}


	protected BaseMonster()
	{
	}


	public abstract int NormalDifficultyStrength
	{
		get;
	}


	public abstract int HardDifficultyStrength
	{
		get;
	}


	public virtual bool IsUnique
	{
		get
		{
			return false;
		}
	}


	public virtual bool CanMoveAround
	{
		get
		{
			return true;
		}
	}


	public abstract IMonsterLogic Clone();


	public abstract string NormalImagePath
	{
		get;
	}


	public virtual int AutoMoveTowardFrontlinesIfLessThanXSectorsAway
	{
		get
		{
			return 0;
		}
	}
}
