/*
 * Abstract base for named special characters, with IsSpecial true. GenerateCharacterStartingInfo
 * takes gender, name, body image and archetype from the subclass, fixes the level at 1, and builds
 * stats from the shared defaults plus any nonzero overrides.
 */
using IxveVel.Public;

/// <summary>
/// Subclasses should have a default constructor
/// </summary>
public abstract class SpecialCharacter : BaseCharacter
{
    protected abstract Gender Gender { get; }
    protected abstract UntranslatedText FullName { get; }
    protected abstract CharacterRawFloatStats GetSpecialStatistics();

    protected abstract string FullBodyImageName { get; }

    protected abstract GenericCharacterArchetype CharacterClass { get; }

    public override bool IsSpecial { get { return true; } }

    public override CharacterStartingInfo GenerateCharacterStartingInfo()
    {
        CharacterStartingInfo startingInfo = new CharacterStartingInfo();
		startingInfo.Gender = Gender;
        startingInfo.FullName = FullName;
		
		// Only nonzero overrides are written. Leoric's CombatFloat 3 and MechanicsFloat 6 replace
		// those two defaults and every other stat keeps its starting value, so a 0 override has no
		// effect.
		var statistics = CharacterRawFloatStats.StartingStatistics;
    	var specialStats = GetSpecialStatistics();
		foreach (var stat in StatUtils.GetAvailableStats())
		{
			var value = specialStats.GetStatFloat(stat);
			if (value != 0)
			{
				statistics.SetStatFloat(stat, value);
			}
		}
        startingInfo.StartingStats = statistics;
        startingInfo.ImageName = FullBodyImageName;
        startingInfo.Archetype = CharacterClass;
        // The starting level is always 1; later levels arrive through CustomLevelUp, whose
        // subclass switches accept 1 to 10.
        startingInfo.CharacterLevel = 1;
        
        return startingInfo;
    }
}
