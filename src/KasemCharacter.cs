/*
 * Kickstarter male combatant whose starting combat is set to 4 and who uses the KasemBody image;
 * IsSpecial is false through the base class.
 */
using IxveVel.Public;

public class KasemCharacter : KickstarterCharacter
{
	protected override UntranslatedText FullName
	{
		get { return Text.Get("KasemName"); }
	}

	protected override Gender Gender
	{
		get { return Gender.Male; }
	}
	
	protected override string FullBodyImageName
	{
		get { return "KasemBody"; }
	}
	
	protected override CharacterRawFloatStats GetSpecialStatistics()
	{
		return new CharacterRawFloatStats
		{ 
			CombatFloat = 4
		};
	}

	protected override GenericCharacterArchetype CharacterClass { get { return GenericCharacterArchetype.Combatant; } }

	/// <summary>
	/// No per-level gains, and any level number is accepted without a check.
	/// </summary>
	public override void CustomLevelUp(int newLevel)
	{
    }
}
