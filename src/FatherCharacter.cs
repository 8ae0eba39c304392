/*
 * Special male leader who starts with combat set to 46 and leadership set to 5, drawn with the
 * DukeBody image.
 */
using IxveVel.Public;

public class FatherCharacter : SpecialCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("FatherName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Male; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "DukeBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 46,
			LeadershipFloat = 5
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Leader; } }

	/// <summary>
	/// Empty body, so every level number is accepted and adds no custom stats.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
    }
}
