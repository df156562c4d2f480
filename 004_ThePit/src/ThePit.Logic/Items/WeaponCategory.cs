/*
 * Lists the weapon categories an item can belong to. The members have no explicit values, so NULL
 * is 0 and is what an unset field holds.
 */
namespace ThePit.Logic.Items
{
    public enum WeaponCategory
    {
        /// <summary>
        /// Later members are numbered by position, so adding or reordering members changes the
        /// numbers of those after it.
        /// </summary>
        NULL,
        Shield,
        OH_MeleeWeapon,
        OH_RangedWeapon,
        OH_RangedMagic,
        OH_MagicWeapon,
        OH_MagicOffhand,
        OH_Healing,
        OH_RangedHealing,
        OH_Offhand,
        OH_DefenseOffhand,
        OH_HealingOffhand,
        TH_MeleeWeapon,
        TH_RangedWeapon,
        TH_RangedMagic,
        TH_MagicWeapon,
        TH_Healing,
        TH_RangedHealing
    }
}
