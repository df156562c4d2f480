/*
 * The sort argument of both shop searches; AlphaA is 0, the default. Paired low/high orders come
 * first, then single stat and damage-type orders.
 */
namespace ThePit.Logic
{
    /// <summary>
    /// Designates various sort orders for searches.
    /// </summary>
    public enum SearchSortOrder
    {
        AlphaA,
        AlphaZ,

        LevelLow,
        LevelHigh,

        PriceLow,
        PriceHigh,

        ValueLow,
        ValueHigh,

        Type,
        RarityLow,
        RarityHigh,
        Defense,
        Magic,
        Luck,
        MaxHealth,
        Attack,
        Aim,
        Deflect,
        Evasion,
        /// <summary>
        /// Damage sorts use DamageType's names, not StatType's Resist names.
        /// </summary>
        Fire,
        Frost,
        Lightning,
        Poison,
        Disease,
        Holy
    }
}
