/*
 * Top-level item kinds; NULL is the zero default before Weapon.
 */
namespace ThePit.Logic.Items
{
    public enum PitItemType
    {
        NULL,
        Weapon,
        Armor,
        Trinket,
        Consumable
    }
}
