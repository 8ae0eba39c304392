/*
 * Builds randomly named, non-special characters. A constructor fixes the archetype and level, and
 * GenerateCharacterStartingInfo rolls a gender and picks a first name from that gender's list plus
 * a last name. It then chooses a body image from the archetype and gender. Stats are the shared
 * starting defaults with no overrides, and level-ups add nothing.
 */
using System.Collections.Generic;
using IxveVel.Public;

public class GenericCharacter : BaseCharacter
{
    [DoNotPersist]
    private int _characterLevel;

    [DoNotPersist]
    private GenericCharacterArchetype _archetype;

    /// <summary>
    /// Leaves the archetype at its enum default and the level at 0.
    /// </summary>
    public GenericCharacter()
    {}

    /// <summary>
    /// Chains to the two-argument constructor with level 1.
    /// </summary>
    public GenericCharacter(GenericCharacterArchetype archetype)
	: this(archetype, 1)
    {}

    public GenericCharacter(GenericCharacterArchetype archetype, int characterLevel)
    {
        _archetype = archetype;
        _characterLevel = characterLevel;
    }

    /// <summary>
    /// These static arrays are filled once, when the type is initialized, from
    /// Text.GetAllForPrefix, and every instance shares them.
    /// </summary>
    public static UntranslatedText[] GenericMaleFirstNames = Text.GetAllForPrefix("GenericMaleFirstName");
    public static UntranslatedText[] GenericFemaleFirstNames = Text.GetAllForPrefix("GenericFemaleFirstName");
    public static UntranslatedText[] GenericLastNames = Text.GetAllForPrefix("GenericLastName");

    public override bool IsSpecial { get { return false; } }

    public override CharacterStartingInfo GenerateCharacterStartingInfo()
    {
		CharacterStartingInfo startingInfo = new CharacterStartingInfo();
        startingInfo.Gender = Rnd.CoinFlip ? Gender.Male : Gender.Female;
        // The first-name pool follows the rolled gender, so a male roll draws only from
        // GenericMaleFirstNames.
        UntranslatedText firstName = Rnd.PickRandomElement(startingInfo.Gender == Gender.Male ? GenericMaleFirstNames : GenericFemaleFirstNames);
        UntranslatedText lastName = Rnd.PickRandomElement(GenericLastNames);
        // The two names are combined through the GenericNameFormat text entry rather than joined
        // directly.
        startingInfo.FullName = Text.Get("GenericNameFormat", firstName, lastName);
        
        startingInfo.StartingStats = CharacterRawFloatStats.StartingStatistics;
        startingInfo.Archetype = _archetype;

        startingInfo.CharacterLevel = _characterLevel;

        // Holds candidate body names for the switch; an archetype the switch does not list leaves
        // it empty for the pick below.
        startingInfo.charPathNames = new List<string>();
        switch (startingInfo.Archetype)
        {
            case GenericCharacterArchetype.Combatant:
                // Both genders share CombatBody and CombatBody01; females get three more options.
                if (startingInfo.Gender == Gender.Male) {
				    	startingInfo.charPathNames.Add("CombatBody");
				    	startingInfo.charPathNames.Add("CombatBody01");
						} else {
							startingInfo.charPathNames.Add("CombatBody");
							startingInfo.charPathNames.Add("CombatBody01");
							startingInfo.charPathNames.Add("CombatBody02");
							startingInfo.charPathNames.Add("CombatBody03");
							startingInfo.charPathNames.Add("NancyBody");
				    }
                break;

            case GenericCharacterArchetype.Leader:
                // Males can draw LeaderBody or PhilBody, while females always get LeaderBody.
                if (startingInfo.Gender == Gender.Male) {
                    startingInfo.charPathNames.Add("LeaderBody");
				    startingInfo.charPathNames.Add("PhilBody");
                } else {
					startingInfo.charPathNames.Add("LeaderBody");
				}
                break;

            case GenericCharacterArchetype.Mechanic:
                if (startingInfo.Gender == Gender.Male) {
				    startingInfo.charPathNames.Add("MechBody");
				    startingInfo.charPathNames.Add("MechBody01");
                } else {
					startingInfo.charPathNames.Add("MechBody");
					startingInfo.charPathNames.Add("MechBody01");
					startingInfo.charPathNames.Add("MechBody02");
				}
                break;

            case GenericCharacterArchetype.Medic:
                // Males always get AcademicBody, while females pick between AcademicBody and
                // LouiseBody.
                if (startingInfo.Gender == Gender.Male) {
                    startingInfo.charPathNames.Add("AcademicBody");
				} else {
					startingInfo.charPathNames.Add("AcademicBody");
					startingInfo.charPathNames.Add("LouiseBody");
				}
                break;
        }
        // The image name is the gender word followed by one candidate; a female Medic yields
        // FemaleAcademicBody or FemaleLouiseBody.
        startingInfo.ImageName = string.Format("{0}{1}", startingInfo.Gender == Gender.Male ? "Male" : "Female", Rnd.PickRandomElement(startingInfo.charPathNames));
        return startingInfo;
    }

    /// <summary>
    /// Generic characters gain nothing custom at any level.
    /// </summary>
    public override void CustomLevelUp(int newLevel) { }
}
