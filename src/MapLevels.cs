/// <summary>
/// Names the tutorial, numbered levels, a random map and an unknown level.
/// </summary>
public enum MapLevels
{
    Level00_Tutorial,
    Level01,
    Level02,
    Level03,
    Level04,
    Level05,
    Level06,
    Level07,
    Level08,
    RandomMap0,
    Level_Unknown,
}
