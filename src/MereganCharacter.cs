/*
 * Special female medic who starts with combat 2 and medicine 3 and uses the MereganBody image.
 */
using System;
using IxveVel.Public;

public class MereganCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("MereganName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Female; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "MereganBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 2,
			MedicineFloat = 3
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Medic; } }

	public override void CustomLevelUp(int newLevel)
	{
		// Levels 1 to 10 add nothing, but any other level throws, so the switch works only as a
		// range check.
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
