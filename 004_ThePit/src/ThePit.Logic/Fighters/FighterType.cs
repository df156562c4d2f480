/*
 * Fighter classes used when hiring, searching and changing type; NULL is 0.
 */
namespace ThePit.Logic.Fighters
{
    public enum FighterType
    {
        NULL,
        Hero,
        Mage,
        Archer,
        Rogue,
        Warrior,
        Paladin,
        Healer
    }
}
