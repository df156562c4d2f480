/*
 * Weather conditions for a battle map; NULL is the zero default.
 */
namespace ThePit.Logic.Battles
{
    public enum MapWeather
    {
        NULL,
        Normal,
        Wet,
        Cold,
        Battle
    }
}
