/*
 * Compass directions, with a NULL value for "none" in first place.
 */
namespace ThePit.Logic
{
    public enum Direction
    {
        NULL,
        NW,
        N,
        NE,
        E,
        SE,
        S,
        SW,
        W,
    }
}
