/*
 * Damage kinds; apart from NULL and Physical, each has a matching resist in StatType.
 */
namespace ThePit.Logic.Items
{
    public enum DamageType
    {
        NULL,

        Physical,

        Fire,

        Frost,

        Lightning,

        Poison,

        Disease,

        Holy
    }
}
