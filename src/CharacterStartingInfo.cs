/*
 * Plain value record of a character's initial gender, name, stats, portrait, archetype, level and
 * path names. FullImagePath puts the Characters/ resource folder in front of ImageName, so "Scout"
 * becomes "Characters/Scout".
 */
using System.Collections.Generic;
using IxveVel.Public;

public struct CharacterStartingInfo
{
    public Gender Gender;
    public UntranslatedText FullName;
    public CharacterRawFloatStats StartingStats;
    public string ImageName;
    public GenericCharacterArchetype Archetype;
    public int CharacterLevel;
    public List<string> charPathNames;

    public string FullImagePath
    {
        get
        {
            return "Characters/" + ImageName;
        }
    }
}
