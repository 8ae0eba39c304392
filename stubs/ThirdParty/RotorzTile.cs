// Stand-in for Rotorz Tile System, written for this project: the game only imports the namespace.
namespace Rotorz.Tile
{
    internal static class RotorzTilePlaceholder
    {
    }
}
