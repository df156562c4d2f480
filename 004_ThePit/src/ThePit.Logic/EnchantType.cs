/*
 * Lists the enchantment kinds, with NULL for "none" in first place.
 */
namespace ThePit.Logic
{
    public enum EnchantType
    {
        NULL,
        Lightning,
        Fire,
        Frost,
        Poison,
        Disease,
        Holy,
    }
}
