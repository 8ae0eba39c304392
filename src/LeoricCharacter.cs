/*
 * Special male mechanic who starts with combat 3 and mechanics 6 and uses the LeoricBody image.
 */
using System;
using IxveVel.Public;

public class LeoricCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("LeoricName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Male; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "LeoricBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 3,
			MechanicsFloat = 6
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Mechanic; } }

	public override void CustomLevelUp(int newLevel)
	{
		// Levels 1 to 10 add nothing, but the switch still throws for any other level, so it works
		// as a range check.
		switch (newLevel)
		{
        case 1: break;
		case 2: break;
		case 3: break;
		case 4: break;
		case 5: break;
		case 6: break;
		case 7: break;
		case 8: break;
		case 9: break;
		case 10: break;
		default: throw new Exception("Unhandled level!");
		}
	}
}
