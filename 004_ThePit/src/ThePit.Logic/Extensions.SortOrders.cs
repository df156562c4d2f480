/*
 * Translates between enchantments, damage types, resist stats and search sort orders, and supplies
 * comparers that order equipment, items and fighters for a chosen sort order. The enchant and stat
 * helpers are plain switch tables. The sort-order helpers feed the three GetCompareFor methods,
 * which pick a comparer; for stat or element orders they first set that comparer's field through
 * GetStat, GetEnchant or GetDamage. Every comparer is a single static instance, and most fall back
 * to a type comparer when their main key ties, so equal keys still come out in a fixed order. The
 * equipment comparers mostly pass each EquipmentItem straight on to a PitItem comparer.
 */
using System.Collections.Generic;

namespace ThePit.Logic
{
    public static partial class Extensions
    {
        #region ENCHANTMENTS

        /// <summary>
        /// Maps each of the six elemental enchantments to the damage type with the same name. Any
        /// other enchant value yields Physical, so a non-elemental enchant reads as plain physical
        /// damage.
        /// </summary>
        public static ThePit.Logic.Items.DamageType GetDamage(this EnchantType enchant)
        {
            switch (enchant)
            {
                case EnchantType.Lightning: return Items.DamageType.Lightning;
                case EnchantType.Fire: return Items.DamageType.Fire;
                case EnchantType.Frost: return Items.DamageType.Frost;
                case EnchantType.Poison: return Items.DamageType.Poison;
                case EnchantType.Disease: return Items.DamageType.Disease;
                case EnchantType.Holy: return Items.DamageType.Holy;
                // The fallback covers every value not listed above, so a newly added elemental
                // enchant resolves to Physical until it gets its own case.
                default: return Items.DamageType.Physical;
            }
        }

        /// <summary>
        /// Returns true only when the enchantment is elemental and names the same element as the
        /// damage, for example Fire with Fire. A non-elemental enchant never matches, not even
        /// Physical damage, even though GetDamage maps it to Physical.
        /// </summary>
        public static bool IsMatch(this EnchantType enchant, Items.DamageType damage)
        {
            switch (enchant)
            {
                case EnchantType.Lightning: return damage == Items.DamageType.Lightning;
                case EnchantType.Fire: return damage == Items.DamageType.Fire;
                case EnchantType.Frost: return damage == Items.DamageType.Frost;
                case EnchantType.Poison: return damage == Items.DamageType.Poison;
                case EnchantType.Disease: return damage == Items.DamageType.Disease;
                case EnchantType.Holy: return damage == Items.DamageType.Holy;
                default: return false;
            }
        }

        /// <summary>
        /// Lets callers write damage.IsMatch(enchant); it gives the same answer as the
        /// enchant-first overload because it simply swaps the arguments.
        /// </summary>
        public static bool IsMatch(this Items.DamageType damage, EnchantType enchant)
        {
            return enchant.IsMatch(damage);
        }

        /// <summary>
        /// Returns true when the stat is the resist stat for the enchant's element, such as Frost
        /// with FrostResist. Non-elemental enchants match no stat at all.
        /// </summary>
        public static bool IsMatch(this EnchantType enchant, StatType stat)
        {
            switch (enchant)
            {
                case EnchantType.Lightning: return stat == StatType.LightningResist;
                case EnchantType.Fire: return stat == StatType.FireResist;
                case EnchantType.Frost: return stat == StatType.FrostResist;
                case EnchantType.Poison: return stat == StatType.PoisonResist;
                case EnchantType.Disease: return stat == StatType.DiseaseResist;
                case EnchantType.Holy: return stat == StatType.HolyResist;
                default: return false;
            }
        }

        /// <summary>
        /// Gives the resist stat for an elemental enchant and StatType.NULL for anything else.
        /// Check for NULL before using the result as a real stat, because IPitStats.Get and the
        /// StatType name and damage lookups treat NULL as unknown.
        /// </summary>
        public static StatType GetResist(this EnchantType enchant)
        {
            switch (enchant)
            {
                case EnchantType.Lightning: return StatType.LightningResist;
                case EnchantType.Fire: return StatType.FireResist;
                case EnchantType.Frost: return StatType.FrostResist;
                case EnchantType.Poison: return StatType.PoisonResist;
                case EnchantType.Disease: return StatType.DiseaseResist;
                case EnchantType.Holy: return StatType.HolyResist;
                default: return StatType.NULL;
            }
        }

        #endregion // ENCHANTMENTS

        #region SEARCH SORT ORDER

        /// <summary>
        /// Maps the eight core stats and the six resist stats to their sort orders, with each
        /// resist stat going to the order named after its element (FireResist to Fire). Any other
        /// stat, StatType.NULL included, throws EnumValueException rather than returning a default.
        /// </summary>
        public static SearchSortOrder GetSortType(this StatType stat)
        {
            switch (stat)
            {
                case StatType.Defense: return SearchSortOrder.Defense;
                case StatType.Magic: return SearchSortOrder.Magic;
                case StatType.Luck: return SearchSortOrder.Luck;
                case StatType.MaxHealth: return SearchSortOrder.MaxHealth;
                case StatType.Attack: return SearchSortOrder.Attack;
                case StatType.Aim: return SearchSortOrder.Aim;
                case StatType.Deflect: return SearchSortOrder.Deflect;
                case StatType.Evasion: return SearchSortOrder.Evasion;
                case StatType.LightningResist: return SearchSortOrder.Lightning;
                case StatType.FireResist: return SearchSortOrder.Fire;
                case StatType.FrostResist: return SearchSortOrder.Frost;
                case StatType.PoisonResist: return SearchSortOrder.Poison;
                case StatType.DiseaseResist: return SearchSortOrder.Disease;
                case StatType.HolyResist: return SearchSortOrder.Holy;
                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        /// <summary>
        /// Inverse of GetSortType over the same fourteen values, so GetStat(GetSortType(s)) returns
        /// s for each of them. The name, level, price, value, rarity and type orders have no stat
        /// and throw; the GetCompareFor methods call this only for stat or element orders.
        /// </summary>
        public static StatType GetStat(this SearchSortOrder sort)
        {
            switch (sort)
            {
                case SearchSortOrder.Defense: return StatType.Defense;
                case SearchSortOrder.Magic: return StatType.Magic;
                case SearchSortOrder.Luck: return StatType.Luck;
                case SearchSortOrder.MaxHealth: return StatType.MaxHealth;
                case SearchSortOrder.Attack: return StatType.Attack;
                case SearchSortOrder.Aim: return StatType.Aim;
                case SearchSortOrder.Deflect: return StatType.Deflect;
                case SearchSortOrder.Evasion: return StatType.Evasion;
                case SearchSortOrder.Lightning: return StatType.LightningResist;
                case SearchSortOrder.Fire: return StatType.FireResist;
                case SearchSortOrder.Frost: return StatType.FrostResist;
                case SearchSortOrder.Poison: return StatType.PoisonResist;
                case SearchSortOrder.Disease: return StatType.DiseaseResist;
                case SearchSortOrder.Holy: return StatType.HolyResist;
                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        /// <summary>
        /// Valid only for the six element orders, each mapped to the enchant of the same name;
        /// every other order throws. GetCompareForEquipment relies on this to set the element for
        /// the enchant comparer.
        /// </summary>
        public static EnchantType GetEnchant(this SearchSortOrder sort)
        {
            switch (sort)
            {
                case SearchSortOrder.Fire: return EnchantType.Fire;
                case SearchSortOrder.Frost: return EnchantType.Frost;
                case SearchSortOrder.Lightning: return EnchantType.Lightning;
                case SearchSortOrder.Poison: return EnchantType.Poison;
                case SearchSortOrder.Disease: return EnchantType.Disease;
                case SearchSortOrder.Holy: return EnchantType.Holy;
                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        /// <summary>
        /// Like GetEnchant, but yields the damage type. GetCompareForFighters uses it to choose
        /// which racial resist to sort on. Non-element orders throw.
        /// </summary>
        public static ThePit.Logic.Items.DamageType GetDamage(this SearchSortOrder sort)
        {
            switch (sort)
            {
                case SearchSortOrder.Fire: return Items.DamageType.Fire;
                case SearchSortOrder.Frost: return Items.DamageType.Frost;
                case SearchSortOrder.Lightning: return Items.DamageType.Lightning;
                case SearchSortOrder.Poison: return Items.DamageType.Poison;
                case SearchSortOrder.Disease: return Items.DamageType.Disease;
                case SearchSortOrder.Holy: return Items.DamageType.Holy;
                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        /// <summary>
        /// Full menu label for each sort order. An unlisted value returns the text NULL instead of
        /// throwing, so a bad value shows up in the interface rather than as an exception.
        /// </summary>
        public static string GetLongName(this SearchSortOrder sort)
        {
            switch (sort)
            {
                case SearchSortOrder.AlphaA: return "Sort by Name (A-Z)";
                case SearchSortOrder.AlphaZ: return "Sort by Name (Z-A)";
                case SearchSortOrder.LevelLow: return "Sort by Level (Lowest)";
                case SearchSortOrder.LevelHigh: return "Sort by Level (Highest)";
                case SearchSortOrder.PriceLow: return "Sort by Price (Lowest)";
                case SearchSortOrder.PriceHigh: return "Sort by Price (Highest)";
                case SearchSortOrder.ValueLow: return "Sort by Value (Lowest)";
                case SearchSortOrder.ValueHigh: return "Sort by Value (Highest)";
                case SearchSortOrder.RarityLow: return "Sort by Rarity (Lowest)";
                case SearchSortOrder.RarityHigh: return "Sort by Rarity (Highest)";
                case SearchSortOrder.Type: return "Sort by Type";

                case SearchSortOrder.Defense: return "Sort by Defense";
                case SearchSortOrder.Magic: return "Sort by Magic";
                case SearchSortOrder.Luck: return "Sort by Luck";
                case SearchSortOrder.MaxHealth: return "Sort by Max Health";
                case SearchSortOrder.Attack: return "Sort by Attack";
                case SearchSortOrder.Aim: return "Sort by Aim";
                case SearchSortOrder.Deflect: return "Sort by Deflect";
                case SearchSortOrder.Evasion: return "Sort by Evasion";
                case SearchSortOrder.Fire: return "Sort by Fire";
                case SearchSortOrder.Frost: return "Sort by Frost";
                case SearchSortOrder.Lightning: return "Sort by Lightning";
                case SearchSortOrder.Poison: return "Sort by Poison";
                case SearchSortOrder.Disease: return "Sort by Disease";
                case SearchSortOrder.Holy: return "Sort by Holy";
                // Keep this table and GetShortName covering the same orders, otherwise one label
                // falls through to NULL while the other does not.
                default: return "NULL";
            }
        }

        /// <summary>
        /// Compact counterpart of GetLongName, covering the same orders and returning the same NULL
        /// text for an unlisted one.
        /// </summary>
        public static string GetShortName(this SearchSortOrder sort)
        {
            switch (sort)
            {
                case SearchSortOrder.AlphaA: return "Name (A-Z)";
                case SearchSortOrder.AlphaZ: return "Name (Z-A)";
                case SearchSortOrder.LevelLow: return "Level (Low)";
                case SearchSortOrder.LevelHigh: return "Level (High)";
                case SearchSortOrder.PriceLow: return "Price (Low)";
                case SearchSortOrder.PriceHigh: return "Price (High)";
                case SearchSortOrder.ValueLow: return "Value (Low)";
                case SearchSortOrder.ValueHigh: return "Value (High)";
                case SearchSortOrder.RarityLow: return "Rarity (Low)";
                case SearchSortOrder.RarityHigh: return "Rarity (High)";
                case SearchSortOrder.Type: return "Type";

                case SearchSortOrder.Defense: return "Defense";
                case SearchSortOrder.Magic: return "Magic";
                case SearchSortOrder.Luck: return "Luck";
                case SearchSortOrder.MaxHealth: return "Max Health";
                case SearchSortOrder.Attack: return "Attack";
                case SearchSortOrder.Aim: return "Aim";
                case SearchSortOrder.Deflect: return "Deflect";
                case SearchSortOrder.Evasion: return "Evasion";
                case SearchSortOrder.Fire: return "Fire";
                case SearchSortOrder.Frost: return "Frost";
                case SearchSortOrder.Lightning: return "Lightning";
                case SearchSortOrder.Poison: return "Poison";
                case SearchSortOrder.Disease: return "Disease";
                case SearchSortOrder.Holy: return "Holy";
                default: return "NULL";
            }
        }

        #endregion // SEARCH SORT ORDER

        #region COMPARES

        #region EQUIPMENT

        /// <summary>
        /// Equipment wrapper for the A-to-Z name order. Like the other Equipment wrappers, it has
        /// no logic of its own and hands both items to the shared PitItem comparer, so changing an
        /// item comparer changes equipment ordering too.
        /// </summary>
        private class EquipmentAlphaASort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemASort.Compare(x, y);
            }
        }

        private class EquipmentAlphaZSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemZSort.Compare(x, y);
            }
        }

        /// <summary>
        /// Orders equipment by one stat, highest first. A difference within NFloat's near-zero
        /// tolerance counts as a tie and falls back to the type order.
        /// </summary>
        private class EquipmentStatSort : IComparer<Items.EquipmentItem>
        {
            /// <summary>
            /// GetCompareForEquipment sets this just before returning the shared instance. Each
            /// call overwrites it, so a comparer obtained earlier follows the stat from the most
            /// recent call.
            /// </summary>
            public StatType Stat;

            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                // Example: x has 5 and y has 8, so the result is -3 and the method returns 1,
                // putting y ahead of x.
                float result = x.GetStat(Stat) - y.GetStat(Stat);
                if (NUtility.Shared.NFloat.IsNearZero(result))
                    return _itemTypeSort.Compare(x, y);
                return result < 0 ? 1 : -1;
            }
        }

        /// <summary>
        /// PitItem version of the stat order, also highest first with the type order as tie-break.
        /// GetCompareForItems sends both core and resist stats here, so the item's GetStat is also
        /// asked for resist values.
        /// </summary>
        private class ItemStatSort : IComparer<Items.PitItem>
        {
            public StatType Stat;

            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                float result = x.GetStat(Stat) - y.GetStat(Stat);
                if (NUtility.Shared.NFloat.IsNearZero(result))
                    return _itemTypeSort.Compare(x, y);
                return result < 0 ? 1 : -1;
            }
        }

        /// <summary>
        /// Puts equipment whose Enchant equals the chosen element ahead of all other equipment.
        /// When both items or neither carry that enchant, the type comparer decides, so each group
        /// keeps the usual type order.
        /// </summary>
        private class EquipmentEnchantSort : IComparer<Items.EquipmentItem>
        {
            /// <summary>
            /// GetCompareForEquipment writes this from GetEnchant before returning the instance,
            /// and the next element-order request overwrites it.
            /// </summary>
            public EnchantType Enchant;

            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                if (x.Enchant == Enchant)
                {
                    if (y.Enchant == Enchant)
                        return _itemTypeSort.Compare(x, y);
                    // Only x carries the chosen enchant, so x goes first.
                    return -1;
                }
                // Only y carries it, so y goes first.
                if (y.Enchant == Enchant)
                    return 1;
                return _itemTypeSort.Compare(x, y);
            }
        }

        private class EquipmentLevelLowSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                // Equipment level order: lowest level first, with ties passed to the item type
                // order.
                return _itemLevelLowSort.Compare(x, y);
            }
        }

        private class EquipmentLevelHighSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemLevelHighSort.Compare(x, y);
            }
        }

        private class EquipmentPriceLowSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemPriceLowSort.Compare(x, y);
            }
        }

        private class EquipmentPriceHighSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemPriceHighSort.Compare(x, y);
            }
        }

        private class EquipmentRarityLowSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemRarityLowSort.Compare(x, y);
            }
        }

        private class EquipmentRarityHighSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemRarityHighSort.Compare(x, y);
            }
        }

        private class EquipmentValueLowSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemValueLowSort.Compare(x, y);
            }
        }

        private class EquipmentValueHighSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemValueHighSort.Compare(x, y);
            }
        }

        /// <summary>
        /// Wrapper for the type order, which is also the tie-break that most comparers here fall
        /// back to.
        /// </summary>
        private class EquipmentTypeSort : IComparer<Items.EquipmentItem>
        {
            public int Compare(Items.EquipmentItem x, Items.EquipmentItem y)
            {
                return _itemTypeSort.Compare(x, y);
            }
        }

        /// <summary>
        /// One shared instance per item comparer, created once with the class. These instances are
        /// used directly by GetCompareForItems and also through the equipment wrappers.
        /// </summary>
        private static readonly ItemAlphaASort _itemASort = new ItemAlphaASort();
        private static readonly ItemAlphaZSort _itemZSort = new ItemAlphaZSort();
        private static readonly ItemLevelLowSort _itemLevelLowSort = new ItemLevelLowSort();
        private static readonly ItemLevelHighSort _itemLevelHighSort = new ItemLevelHighSort();
        private static readonly ItemPriceLowSort _itemPriceLowSort = new ItemPriceLowSort();
        private static readonly ItemPriceHighSort _itemPriceHighSort = new ItemPriceHighSort();
        private static readonly ItemValueLowSort _itemValueLowSort = new ItemValueLowSort();
        private static readonly ItemValueHighSort _itemValueHighSort = new ItemValueHighSort();
        private static readonly ItemTypeSort _itemTypeSort = new ItemTypeSort();
        /// <summary>
        /// The only item comparer with state; its Stat field is reset on every stat or element
        /// request made through GetCompareForItems.
        /// </summary>
        private static readonly ItemStatSort _itemStatSort = new ItemStatSort();
        private static readonly ItemRarityLowSort _itemRarityLowSort = new ItemRarityLowSort();
        private static readonly ItemRarityHighSort _itemRarityHighSort = new ItemRarityHighSort();

        /// <summary>
        /// Equipment comparer instances returned by GetCompareForEquipment. The stat and enchant
        /// comparers at the end carry a field that is set on each call.
        /// </summary>
        private static readonly EquipmentAlphaASort _equipmentASort = new EquipmentAlphaASort();
        private static readonly EquipmentAlphaZSort _equipmentZSort = new EquipmentAlphaZSort();
        private static readonly EquipmentLevelLowSort _equipmentLevelLowSort = new EquipmentLevelLowSort();
        private static readonly EquipmentLevelHighSort _equipmentLevelHighSort = new EquipmentLevelHighSort();
        private static readonly EquipmentPriceLowSort _equipmentPriceLowSort = new EquipmentPriceLowSort();
        private static readonly EquipmentPriceHighSort _equipmentPriceHighSort = new EquipmentPriceHighSort();
        private static readonly EquipmentValueLowSort _equipmentValueLowSort = new EquipmentValueLowSort();
        private static readonly EquipmentValueHighSort _equipmentValueHighSort = new EquipmentValueHighSort();
        private static readonly EquipmentTypeSort _equipmentTypeSort = new EquipmentTypeSort();
        private static readonly EquipmentRarityLowSort _equipmentRarityLowSort = new EquipmentRarityLowSort();
        private static readonly EquipmentRarityHighSort _equipmentRarityHighSort = new EquipmentRarityHighSort();
        private static readonly EquipmentStatSort _equipmentStatSort = new EquipmentStatSort();
        private static readonly EquipmentEnchantSort _equipmentEnchantSort = new EquipmentEnchantSort();

        /// <summary>
        /// Chooses the equipment comparer for a sort order. Plain orders return a fixed instance.
        /// The eight core stat orders set Stat on the shared stat comparer, and the six element
        /// orders set Enchant on the shared enchant comparer, so equipment sorted by element is
        /// grouped by matching enchantment rather than by resist value. Any other order throws
        /// EnumValueException.
        /// </summary>
        public static IComparer<Items.EquipmentItem> GetCompareForEquipment(this SearchSortOrder order)
        {
            switch (order)
            {
                case SearchSortOrder.AlphaA: return _equipmentASort;
                case SearchSortOrder.AlphaZ: return _equipmentZSort;
                case SearchSortOrder.LevelLow: return _equipmentLevelLowSort;
                case SearchSortOrder.LevelHigh: return _equipmentLevelHighSort;
                case SearchSortOrder.PriceLow: return _equipmentPriceLowSort;
                case SearchSortOrder.PriceHigh: return _equipmentPriceHighSort;
                case SearchSortOrder.ValueLow: return _equipmentValueLowSort;
                case SearchSortOrder.ValueHigh: return _equipmentValueHighSort;
                case SearchSortOrder.Type: return _equipmentTypeSort;
                case SearchSortOrder.RarityLow: return _equipmentRarityLowSort;
                case SearchSortOrder.RarityHigh: return _equipmentRarityHighSort;
                case SearchSortOrder.Defense:
                case SearchSortOrder.Magic:
                case SearchSortOrder.Luck:
                case SearchSortOrder.MaxHealth:
                case SearchSortOrder.Attack:
                case SearchSortOrder.Aim:
                case SearchSortOrder.Deflect:
                case SearchSortOrder.Evasion:
                    // GetStat is needed because the comparer works on StatType, not on the sort
                    // order; for example, Attack becomes StatType.Attack.
                    _equipmentStatSort.Stat = order.GetStat();
                    return _equipmentStatSort;

                case SearchSortOrder.Fire:
                case SearchSortOrder.Frost:
                case SearchSortOrder.Lightning:
                case SearchSortOrder.Poison:
                case SearchSortOrder.Disease:
                case SearchSortOrder.Holy:
                    // Fire becomes EnchantType.Fire, so Fire-enchanted equipment is listed first.
                    _equipmentEnchantSort.Enchant = order.GetEnchant();
                    return _equipmentEnchantSort;

                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        #endregion // EQUIPMENT

        #region ITEMS

        /// <summary>
        /// Ordinal comparison works on raw character codes and does not fold case or accents. Every
        /// uppercase ASCII letter therefore sorts before any lowercase one, putting Zed ahead of
        /// apple. Equal names return 0 with no further tie-break.
        /// </summary>
        private class ItemAlphaASort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                return string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Reverses the A-to-Z order by negating its result; equal names still give 0.
        /// </summary>
        private class ItemAlphaZSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                return -string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Lowest level first; equal levels go to the type order so ties are still decided.
        /// </summary>
        private class ItemLevelLowSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Level == y.Level)
                    return _itemTypeSort.Compare(x, y);
                return x.Level < y.Level ? -1 : 1;
            }
        }

        /// <summary>
        /// Same as the low order with the outcomes swapped, giving highest level first.
        /// </summary>
        private class ItemLevelHighSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Level == y.Level)
                    return _itemTypeSort.Compare(x, y);
                return x.Level < y.Level ? 1 : -1;
            }
        }

        /// <summary>
        /// Sorts by sale price, lowest first, but treats any item with a SalePrice of zero or less
        /// as unpriced and places it after every priced item. Example: x at 0 and y at 50 returns
        /// 1, so y comes first. Two unpriced items are ordered by value, lowest first, and equal
        /// prices fall to the type order.
        /// </summary>
        private class ItemPriceLowSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                // x is unpriced, so it goes after a priced y; otherwise both are unpriced and
                // value decides.
                if (x.SalePrice <= 0)
                {
                    if (y.SalePrice > 0)
                        return 1;
                    return _itemValueLowSort.Compare(x, y);
                }
                // Reached only when x is priced, so an unpriced y sorts after x.
                if (y.SalePrice <= 0)
                {
                    if (x.SalePrice > 0)
                        return -1;
                    return _itemValueLowSort.Compare(x, y);
                }
                // Both items are priced: the cheaper one goes first, and equal prices use the type
                // order.
                if (x.SalePrice == y.SalePrice)
                    return _itemTypeSort.Compare(x, y);
                return x.SalePrice < y.SalePrice ? -1 : 1;
            }
        }

        /// <summary>
        /// Highest sale price first. Unpriced items (SalePrice zero or less) are still placed last
        /// rather than first, and are ranked among themselves by value, highest first.
        /// </summary>
        private class ItemPriceHighSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.SalePrice <= 0)
                {
                    if (y.SalePrice > 0)
                        return 1;
                    return _itemValueHighSort.Compare(x, y);
                }

                if (y.SalePrice <= 0)
                {
                    if (x.SalePrice > 0)
                        return -1;
                    return _itemValueHighSort.Compare(x, y);
                }

                if (x.SalePrice == y.SalePrice)
                    return _itemTypeSort.Compare(x, y);
                // Example: x at 80 and y at 30 gives -1, so the dearer x leads.
                return x.SalePrice < y.SalePrice ? 1 : -1;
            }
        }

        /// <summary>
        /// Compares the RarityType values directly, so the order follows the enum's underlying
        /// numbers, lowest first, with ties going to the type order.
        /// </summary>
        private class ItemRarityLowSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Rarity == y.Rarity)
                    return _itemTypeSort.Compare(x, y);
                return x.Rarity < y.Rarity ? -1 : 1;
            }
        }

        /// <summary>
        /// Highest rarity first; otherwise identical to the low order.
        /// </summary>
        private class ItemRarityHighSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Rarity == y.Rarity)
                    return _itemTypeSort.Compare(x, y);
                return x.Rarity < y.Rarity ? 1 : -1;
            }
        }

        /// <summary>
        /// Lowest Value first, with ties to the type order. The low price order also uses this for
        /// unpriced items.
        /// </summary>
        private class ItemValueLowSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Value == y.Value)
                    return _itemTypeSort.Compare(x, y);
                return x.Value < y.Value ? -1 : 1;
            }
        }

        /// <summary>
        /// Highest Value first, with ties to the type order. The high price order uses this as its
        /// fallback for unpriced items.
        /// </summary>
        private class ItemValueHighSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.Value == y.Value)
                    return _itemTypeSort.Compare(x, y);
                return x.Value < y.Value ? 1 : -1;
            }
        }

        /// <summary>
        /// The tie-break shared by the item comparers. It orders by ItemType ascending, then
        /// TypeSortValue descending, then Rarity descending, then Level descending, and returns 0
        /// only when all four are equal. It calls no other comparer, so every chain that ends here
        /// terminates.
        /// </summary>
        private class ItemTypeSort : IComparer<Items.PitItem>
        {
            public int Compare(Items.PitItem x, Items.PitItem y)
            {
                if (x.ItemType != y.ItemType)
                    return x.ItemType < y.ItemType ? -1 : 1;
                // The sign of the difference is reversed on return, putting the larger
                // TypeSortValue first: 3 against 7 gives -4, which returns 1, so the item with 7
                // leads.
                int result = x.TypeSortValue - y.TypeSortValue;
                if (result < 0) return 1;
                if (result > 0) return -1;
                if (x.Rarity != y.Rarity)
                    return x.Rarity < y.Rarity ? 1 : -1;
                if (x.Level < y.Level) return 1;
                if (x.Level > y.Level) return -1;
                return 0;
            }
        }

        /// <summary>
        /// Chooses the item comparer for a sort order. Unlike the equipment version, the six
        /// element orders use the same stat comparer as the core stats, with GetStat turning Fire
        /// into FireResist and so on, so items are ranked by resist value rather than by
        /// enchantment. Any other order throws EnumValueException.
        /// </summary>
        public static IComparer<Items.PitItem> GetCompareForItems(this SearchSortOrder order)
        {
            switch (order)
            {
                case SearchSortOrder.AlphaA: return _itemASort;
                case SearchSortOrder.AlphaZ: return _itemZSort;
                case SearchSortOrder.LevelLow: return _itemLevelLowSort;
                case SearchSortOrder.LevelHigh: return _itemLevelHighSort;
                case SearchSortOrder.PriceLow: return _itemPriceLowSort;
                case SearchSortOrder.PriceHigh: return _itemPriceHighSort;
                case SearchSortOrder.ValueLow: return _itemValueLowSort;
                case SearchSortOrder.ValueHigh: return _itemValueHighSort;
                case SearchSortOrder.Type: return _itemTypeSort;
                case SearchSortOrder.RarityLow: return _itemRarityLowSort;
                case SearchSortOrder.RarityHigh: return _itemRarityHighSort;

                case SearchSortOrder.Defense:
                case SearchSortOrder.Magic:
                case SearchSortOrder.Luck:
                case SearchSortOrder.MaxHealth:
                case SearchSortOrder.Attack:
                case SearchSortOrder.Aim:
                case SearchSortOrder.Deflect:
                case SearchSortOrder.Evasion:

                case SearchSortOrder.Fire:
                case SearchSortOrder.Frost:
                case SearchSortOrder.Lightning:
                case SearchSortOrder.Poison:
                case SearchSortOrder.Disease:
                case SearchSortOrder.Holy:
                    // One assignment serves all fourteen stat and element orders, because GetStat
                    // covers exactly those fourteen.
                    _itemStatSort.Stat = order.GetStat();
                    return _itemStatSort;

                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        #endregion // ITEMS

        #region FIGHTERS

        /// <summary>
        /// Fighter name order from A to Z, using the same ordinal rules as the item name order.
        /// </summary>
        private class FighterAlphaASort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                return string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
            }
        }

        private class FighterAlphaZSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                return -string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Orders fighters by one value read from their Stats, highest first. Near-zero differences
        /// count as ties and go to the fighter type order.
        /// </summary>
        private class FighterStatSort : IComparer<Fighters.PitFighter>
        {
            /// <summary>
            /// GetCompareForFighters sets this, passing only the eight core stats, and overwrites
            /// it on each such call.
            /// </summary>
            public StatType Stat;

            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                float result = x.Stats.Get(Stat) - y.Stats.Get(Stat);
                if (NUtility.Shared.NFloat.IsNearZero(result))
                    return _fighterTypeSort.Compare(x, y);
                return result < 0 ? 1 : -1;
            }
        }

        /// <summary>
        /// Puts fighters whose race has a major or minor resist to the chosen damage type ahead of
        /// those with neither; major and minor resists are not ranked against each other. Within
        /// each group, the fighter type order decides.
        /// </summary>
        private class FighterResistSort : IComparer<Fighters.PitFighter>
        {
            /// <summary>
            /// GetCompareForFighters writes this from the element order's damage type.
            /// </summary>
            public Items.DamageType Resist;

            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                // Either kind of racial resist puts x in the favoured group.
                if (Fighters.Extensions.HasMajorResist(x.Visuals.Race, Resist) || Fighters.Extensions.HasMinorResist(x.Visuals.Race, Resist))
                {
                    if (Fighters.Extensions.HasMajorResist(y.Visuals.Race, Resist) || Fighters.Extensions.HasMinorResist(y.Visuals.Race, Resist))
                        return _fighterTypeSort.Compare(x, y);
                    return -1;
                }
                if (Fighters.Extensions.HasMajorResist(y.Visuals.Race, Resist) || Fighters.Extensions.HasMinorResist(y.Visuals.Race, Resist))
                    return 1;
                return _fighterTypeSort.Compare(x, y);
            }
        }

        /// <summary>
        /// The fighter level orders compare Xp rather than a level number, lowest Xp first, with
        /// ties going to the type order.
        /// </summary>
        private class FighterLevelLowSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Xp == y.Xp)
                    return _fighterTypeSort.Compare(x, y);
                return x.Xp < y.Xp ? -1 : 1;
            }
        }

        /// <summary>
        /// Highest Xp first, with ties going to the type order.
        /// </summary>
        private class FighterLevelHighSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Xp == y.Xp)
                    return _fighterTypeSort.Compare(x, y);
                return x.Xp < y.Xp ? 1 : -1;
            }
        }

        private class FighterRarityLowSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Rarity == y.Rarity)
                    return _fighterTypeSort.Compare(x, y);
                return x.Rarity < y.Rarity ? -1 : 1;
            }
        }

        private class FighterRarityHighSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Rarity == y.Rarity)
                    return _fighterTypeSort.Compare(x, y);
                return x.Rarity < y.Rarity ? 1 : -1;
            }
        }

        /// <summary>
        /// Follows the item price rules: unpriced fighters (SalePrice zero or less) go last and are
        /// ranked among themselves by value, lowest first, while priced fighters go cheapest first.
        /// </summary>
        private class FighterPriceLowSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.SalePrice <= 0)
                {
                    if (y.SalePrice > 0)
                        return 1;
                    return _fighterValueLowSort.Compare(x, y);
                }
                if (y.SalePrice <= 0)
                {
                    if (x.SalePrice > 0)
                        return -1;
                    return _fighterValueLowSort.Compare(x, y);   
                }
                if (x.SalePrice == y.SalePrice)
                    return _fighterTypeSort.Compare(x, y);
                return x.SalePrice < y.SalePrice ? -1 : 1;
            }
        }

        /// <summary>
        /// Highest sale price first. Unpriced fighters are still placed last and ranked by value,
        /// highest first.
        /// </summary>
        private class FighterPriceHighSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.SalePrice <= 0)
                {
                    if (y.SalePrice > 0)
                        return 1;
                    return _fighterValueHighSort.Compare(x, y);
                }

                if (y.SalePrice <= 0)
                {
                    if (x.SalePrice > 0)
                        return -1;
                    return _fighterValueHighSort.Compare(x, y);
                }

                if (x.SalePrice == y.SalePrice)
                    return _fighterTypeSort.Compare(x, y);
                return x.SalePrice < y.SalePrice ? 1 : -1;
            }
        }

        /// <summary>
        /// Lowest Value first, with ties to the type order. The low price order uses this for
        /// unpriced fighters.
        /// </summary>
        private class FighterValueLowSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Value == y.Value)
                    return _fighterTypeSort.Compare(x, y);
                return x.Value < y.Value ? -1 : 1;
            }
        }

        private class FighterValueHighSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Value == y.Value)
                    return _fighterTypeSort.Compare(x, y);
                return x.Value < y.Value ? 1 : -1;
            }
        }

        /// <summary>
        /// Fighter tie-break: Type ascending, then Rarity descending, then Xp descending, returning
        /// 0 only when all three match. Name plays no part, so two fighters that differ only by
        /// name compare equal.
        /// </summary>
        private class FighterTypeSort : IComparer<Fighters.PitFighter>
        {
            public int Compare(Fighters.PitFighter x, Fighters.PitFighter y)
            {
                if (x.Type != y.Type)
                    return x.Type < y.Type ? -1 : 1;
                if (x.Rarity != y.Rarity)
                    return x.Rarity < y.Rarity ? 1 : -1;
                if (x.Xp != y.Xp)
                    return x.Xp < y.Xp ? 1 : -1;
                return 0;
            }
        }

        /// <summary>
        /// Shared fighter comparer instances. The stat and resist comparers hold a field that each
        /// request overwrites.
        /// </summary>
        private static readonly FighterAlphaASort _fighterASort = new FighterAlphaASort();
        private static readonly FighterAlphaZSort _fighterZSort = new FighterAlphaZSort();
        private static readonly FighterLevelLowSort _fighterLevelLowSort = new FighterLevelLowSort();
        private static readonly FighterLevelHighSort _fighterLevelHighSort = new FighterLevelHighSort();
        private static readonly FighterValueLowSort _fighterValueLowSort = new FighterValueLowSort();
        private static readonly FighterValueHighSort _fighterValueHighSort = new FighterValueHighSort();
        private static readonly FighterRarityLowSort _fighterRarityLowSort = new FighterRarityLowSort();
        private static readonly FighterRarityHighSort _fighterRarityHighSort = new FighterRarityHighSort();
        private static readonly FighterPriceLowSort _fighterPriceLowSort = new FighterPriceLowSort();
        private static readonly FighterPriceHighSort _fighterPriceHighSort = new FighterPriceHighSort();
        private static readonly FighterTypeSort _fighterTypeSort = new FighterTypeSort();
        private static readonly FighterStatSort _fighterStatSort = new FighterStatSort();
        private static readonly FighterResistSort _fighterResistSort = new FighterResistSort();

        /// <summary>
        /// Chooses the fighter comparer for a sort order. Core stat orders set Stat on the shared
        /// stat comparer. Element orders set Resist from GetDamage and rank by racial resist rather
        /// than by a stat value. Unlisted orders throw EnumValueException.
        /// </summary>
        public static IComparer<Fighters.PitFighter> GetCompareForFighters(this SearchSortOrder order)
        {
            switch (order)
            {
                case SearchSortOrder.AlphaA: return _fighterASort;
                case SearchSortOrder.AlphaZ: return _fighterZSort;
                case SearchSortOrder.LevelLow: return _fighterLevelLowSort;
                case SearchSortOrder.LevelHigh: return _fighterLevelHighSort;
                case SearchSortOrder.PriceLow: return _fighterPriceLowSort;
                case SearchSortOrder.PriceHigh: return _fighterPriceHighSort;
                case SearchSortOrder.ValueLow: return _fighterValueLowSort;
                case SearchSortOrder.RarityLow: return _fighterRarityLowSort;
                case SearchSortOrder.ValueHigh: return _fighterValueHighSort;
                case SearchSortOrder.RarityHigh: return _fighterRarityHighSort;
                case SearchSortOrder.Type: return _fighterTypeSort;

                case SearchSortOrder.Defense:
                case SearchSortOrder.Magic:
                case SearchSortOrder.Luck:
                case SearchSortOrder.MaxHealth:
                case SearchSortOrder.Attack:
                case SearchSortOrder.Aim:
                case SearchSortOrder.Deflect:
                case SearchSortOrder.Evasion:
                    _fighterStatSort.Stat = order.GetStat();
                    return _fighterStatSort;

                case SearchSortOrder.Fire:
                case SearchSortOrder.Frost:
                case SearchSortOrder.Lightning:
                case SearchSortOrder.Poison:
                case SearchSortOrder.Disease:
                case SearchSortOrder.Holy:
                    // Fire becomes DamageType.Fire, which the resist comparer checks against each
                    // fighter's race.
                    _fighterResistSort.Resist = order.GetDamage();
                    return _fighterResistSort;

                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        #endregion // FIGHTERS

        #endregion // COMPARES
    }
}
