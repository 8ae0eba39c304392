/*
 * Special male leader named by the EldrichName text key and drawn with CousinBody. It starts with
 * combat 4 and leadership 2 and gains mechanics at each level from 1 to 10.
 */
using System;
using IxveVel.Public;

public class UrielCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("EldrichName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Male; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "CousinBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 4,
			LeadershipFloat = 2
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Leader; } }
	/// <summary>
	/// CharacterState must be assigned before this runs, since the gain goes straight into
	/// CharacterState.Stats.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
		// Mechanics gains add up to 30 over levels 1 to 10 (6+2+4+3+3+3+3+2+2+2); after levels 1
		// to 3 the total is 12. Any other level throws.
		switch (newLevel)
		{
		case 1: CharacterState.Stats.AddToStat(Stat.Mechanics, 6); break;
		case 2: CharacterState.Stats.AddToStat(Stat.Mechanics, 2); break;
		case 3: CharacterState.Stats.AddToStat(Stat.Mechanics, 4); break;
		case 4: CharacterState.Stats.AddToStat(Stat.Mechanics, 3); break;
		case 5: CharacterState.Stats.AddToStat(Stat.Mechanics, 3); break;
		case 6: CharacterState.Stats.AddToStat(Stat.Mechanics, 3); break;
		case 7: CharacterState.Stats.AddToStat(Stat.Mechanics, 3); break;
		case 8: CharacterState.Stats.AddToStat(Stat.Mechanics, 2); break;
		case 9: CharacterState.Stats.AddToStat(Stat.Mechanics, 2); break;
		case 10: CharacterState.Stats.AddToStat(Stat.Mechanics, 2); break;
		default: throw new Exception("Unhandled level!");
		}
	}
}
