/*
 * Defines a special character: a male Mechanic with no extra special statistics, whose name and
 * body image come from fixed keys. Its level-up hook adds a set amount of Medicine for each level
 * from 1 to 10 and throws for any other level.
 */
using IxveVel.Public;

public class MicahCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get
		{
			return Text.Get("MicahName");
		}
	}

	protected override Gender Gender
	{
		get
		{
			return Gender.Male;
		}
	}

	protected override string FullBodyImageName
	{
		get
		{
			return "MicahBody";
		}
	}

	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats();
	}

	protected override GenericCharacterArchetype CharacterClass
	{
		get
		{
			return GenericCharacterArchetype.Mechanic;
		}
	}

	public override void CustomLevelUp(int newLevel)
	{
		// Medicine adds up to 30 over levels 1 to 10; by level 4 it has gained 4+3+4+5 = 16.
		switch (newLevel)
		{
			case 1:
				CharacterState.Stats.AddToStat(Stat.Medicine, 4);
				break;
			case 2:
				CharacterState.Stats.AddToStat(Stat.Medicine, 3);
				break;
			case 3:
				CharacterState.Stats.AddToStat(Stat.Medicine, 4);
				break;
			case 4:
				CharacterState.Stats.AddToStat(Stat.Medicine, 5);
				break;
			case 5:
				CharacterState.Stats.AddToStat(Stat.Medicine, 3);
				break;
			case 6:
				CharacterState.Stats.AddToStat(Stat.Medicine, 2);
				break;
			case 7:
				CharacterState.Stats.AddToStat(Stat.Medicine, 2);
				break;
			case 8:
				CharacterState.Stats.AddToStat(Stat.Medicine, 2);
				break;
			case 9:
				CharacterState.Stats.AddToStat(Stat.Medicine, 2);
				break;
			case 10:
				CharacterState.Stats.AddToStat(Stat.Medicine, 3);
				break;
			default:
				// Levels such as 0 or 11 end up here and throw.
				throw new System.Exception("Unhandled level!");
		}
	}
}
