/*
 * Item categories, consumables first, then gear. The numbers differ from ConsumableType
 * (TreasureChest is 3 here but 2 there), so convert between them by name.
 */
namespace ThePit.Logic.Items
{
    public enum ItemCategory
    {
        NULL,
        XpPotion,
        FighterPet,
        TreasureChest,
        TreasureMap,
        GateKey,
        RepairKit,

        Trinket,
        ClothArmor,
        LeatherArmor,
        MailArmor,
        PlateArmor,
        Shield,
        MeleeWeapon,
        RangedWeapon,
        MagicWeapon,
        HealingWeapon
    }
}
