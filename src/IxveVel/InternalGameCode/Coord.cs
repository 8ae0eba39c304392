/*
 * An integer x, y pair, copied by value.
 */
namespace IxveVel.InternalGameCode
{
    public struct Coord
    {
        public int x;
        public int y;

        public Coord(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
