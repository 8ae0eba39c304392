/*
 * Holds one map's starting roster: named characters, generic transfer count and shared target
 * level.
 */
using System.Collections.Generic;

public class MapStartingCondition
{
    public int NumberOfTransferedGenericCharacters;
    public List<SpecialCharacter> SpecialCharactersList = new List<SpecialCharacter>();
    public int TargetLevelOfSpecialCharacters = 1;
}
