/*
 * Kickstarter male leader whose starting leadership is set to 4 and who uses the GrigoriBody
 * image; IsSpecial is false through the base class.
 */
using IxveVel.Public;

public class GrigoriCharacter : KickstarterCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("GrigoriName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Male; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "GrigoriBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			LeadershipFloat = 4
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Leader; } }

	/// <summary>
	/// No per-level gains, and any level number is accepted without a check.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
    }
}
