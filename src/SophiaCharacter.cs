/*
 * Defines a female Mechanic character whose only special statistic is 4 extra mechanics; its
 * level-up hook is empty, so leveling adds nothing specific to her.
 */
using IxveVel.Public;

public class SophiaCharacter : KickstarterCharacter
{
	protected override UntranslatedText FullName
	{
		get
		{
			return Text.Get("SophiaName");
		}
	}

	protected override Gender Gender
	{
		get
		{
			return Gender.Female;
		}
	}

	protected override string FullBodyImageName
	{
		get
		{
			return "SophiaBody";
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
	/// Being empty, this accepts any level and never throws.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
	}
}
