/*
 * Slots used by the equip-swap and unequip requests; NULL is the zero value.
 */
namespace ThePit.Logic.Items
{
    public enum EquipmentSlot
    {
        NULL,

        MainHandWeapon,
        OffhandWeapon,

        Armor,
        Trinket
    }
}
