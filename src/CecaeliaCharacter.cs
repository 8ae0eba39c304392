/*
 * Special female combatant whose starting combat is overridden to 4 and who gains leadership at
 * each level from 1 to 10.
 */
using System;
using IxveVel.Public;

public class CecaeliaCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("CecaeliaName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Female; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "CecaeliaBody"; }
	}

	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		// Only nonzero fields replace defaults in SpecialCharacter, so every other stat keeps its
		// starting value.
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 4
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Combatant; } }

	/// <summary>
	/// CharacterState must be assigned before this runs, because the gain is written straight into
	/// CharacterState.Stats.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
		// Leadership gains add up to 30 over levels 1 to 10 (6+2+4+3+3+3+3+2+2+2); reaching level
		// 3 gives 12 in all. Any level outside 1 to 10 throws.
		switch (newLevel)
		{
		case 1: CharacterState.Stats.AddToStat(Stat.Leadership, 6); break;
		case 2: CharacterState.Stats.AddToStat(Stat.Leadership, 2); break;
		case 3: CharacterState.Stats.AddToStat(Stat.Leadership, 4); break;
		case 4: CharacterState.Stats.AddToStat(Stat.Leadership, 3); break;
		case 5: CharacterState.Stats.AddToStat(Stat.Leadership, 3); break;
		case 6: CharacterState.Stats.AddToStat(Stat.Leadership, 3); break;
		case 7: CharacterState.Stats.AddToStat(Stat.Leadership, 3); break;
		case 8: CharacterState.Stats.AddToStat(Stat.Leadership, 2); break;
		case 9: CharacterState.Stats.AddToStat(Stat.Leadership, 2); break;
		case 10: CharacterState.Stats.AddToStat(Stat.Leadership, 2); break;
		default: throw new Exception("Unhandled level!");
		}
	}
}
