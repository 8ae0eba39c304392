/*
 * Defines a male Mechanic character whose only special statistic is 4 extra mechanics; apart from
 * name, gender and image it matches SophiaCharacter.
 */
using IxveVel.Public;

public class TheOldManCharacter : KickstarterCharacter
{
	protected override UntranslatedText FullName
	{
		get
		{
			return Text.Get("TheOldManName");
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
			return "TheOldManBody";
		}
	}

	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{
			MechanicsFloat = 4f,
		};
	}

	protected override GenericCharacterArchetype CharacterClass
	{
		get
		{
			return GenericCharacterArchetype.Mechanic;
		}
	}

	/// <summary>
	/// Empty, so any level is accepted and changes nothing.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
	}
}
