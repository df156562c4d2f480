/*
 * Base for all items as networked objects. It holds rarity, level, condition, sale price and
 * flags, owns the item's event channels and location, and caches a silver value computed by
 * SilverCost. Setters call OnChanged, which clears that cache, so scrap and repair costs built on
 * Value follow the latest state. Stat and resist queries default to zero for subclasses to
 * override.
 */
using System.Collections.Generic;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Items
{
    public abstract class PitItem : PitObject
    {
        #region Fields

        public readonly ItemChannels Channels;

        public readonly ItemLocation Location;

        private RarityType _rarity;
        private byte _level;
        /// <summary>
        /// int.MinValue means not computed yet; OnChanged restores it.
        /// </summary>
        private int _value = int.MinValue;
        private int _salePrice;
        /// <summary>
        /// Items start at full condition, 100 out of 100.
        /// </summary>
        private byte _maxCondition = 100;
        private byte _condition = 100;
        private bool _noDrop;
        private bool _basicItem;

        #endregion

        #region Ctor

        protected PitItem()
        {
            Channels = new ItemChannels(this);
            Location = new ItemLocation(this);
        }

        #endregion

        #region Abstract Properties

        public abstract PitItemType ItemType { get; }

        public abstract ItemCategory Category { get; }

        public abstract string IconFileName { get; }

        public abstract int TypeSortValue { get; }

        #endregion

        #region Overrides

        public override IEnumerable<GameEventChannel> EventChannels { get { return Channels.Values; } }

        #endregion

        #region Public Properties

        public string IconUrl { get { return ArmoryUrlHelper.GetIcon(this); } }

        public bool IsEquipment { get { return ItemType.IsEquipment(); } }

        public RarityType Rarity { get { return _rarity; } set { _rarity = value; OnChanged(); } }

        public byte MaxCondition { get { return _maxCondition; } set { if (_maxCondition == value) return; _maxCondition = value; OnChanged(); } }

        public byte Condition { get { return _condition; } set { if (_condition == value) return; _condition = value; OnChanged(); } }

        public byte Level { get { return _level; } set { _level = value; OnChanged(); } }

        public int SalePrice { get { return _salePrice; } set { if (_salePrice == value) return; _salePrice = value; OnChanged(); } }

        public int Value
        {
            get
            {
                if (_value == int.MinValue)
                    _value = SilverCost.GetItemValue(this);

                return _value;
            }
        }

        /// <summary>
        /// Basic items scrap for nothing. Otherwise Value is divided by Level*5+7; for example
        /// Value 1200 at Level 3 gives 1200/22 = 54, and any result below 1 is raised to 1. The
        /// divisor is at least 7, so Level 0 cannot divide by zero.
        /// </summary>
        public int ScrapValue
        {
            get
            {
                if (_basicItem)
                    return 0;

                var val = Value / (Level * 5 + 7);

                if (val < 1)
                    return 1;

                return val;
            }
        }

        public int UnbindCost { get { return SilverCost.GetUnbindCost(this); } }

        /// <summary>
        /// Requires lost condition, an item type other than NULL or Consumable, and a location
        /// holding a player or a fighter.
        /// </summary>
        public bool CanRepair
        {
            get
            {
                if (_condition >= _maxCondition)
                    return false;

                switch (ItemType)
                {
                    case PitItemType.NULL:
                    case PitItemType.Consumable:
                        return false;
                }

                return (Location.Player != null || Location.Fighter != null);
            }
        }

        public bool IsAI { get { return Location.IsAI; } }

        public bool SaveToDatabase { get { return Location.SaveToDatabase; } }

        public bool NoDrop { get { return _noDrop; } set { if (_noDrop == value) return; _noDrop = value; OnChanged(); } }

        public bool BasicItem { get { return _basicItem; } set { if (_basicItem == value) return; _basicItem = value; OnChanged(); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// At full condition the cost is int.MaxValue and nothing is repaired. Otherwise the
        /// per-point cost is Value over level plus a rarity term: Value 2400, level 6, rarity R1
        /// (24) and condition 60 of 100 give 2400/30 = 80, then 40*80/100 = 32; anything under 10
        /// is raised to 10. Integer division truncates at each step.
        /// </summary>
        public void GetRepairConditionCost(out int totalCost, out int totalConditionRepaired)
        {
            if (_condition >= _maxCondition)
            {
                totalCost = int.MaxValue;
                totalConditionRepaired = 0;
                return;
            }

            totalConditionRepaired = _maxCondition - _condition;
            var itemCost = Value / (_level + GetRepairCostFormulaMod(_rarity));

            totalCost = totalConditionRepaired * itemCost / 100;

            if (totalCost < 10)
                totalCost = 10;
        }

        public virtual float GetStat(StatType stat)
        {
            return 0;
        }

        public virtual float GetResist(DamageType damage)
        {
            return 0;
        }

        public virtual void GetResistStat(out StatType stat, out float value)
        {
            stat = StatType.NULL;
            value = 0;
        }

        public virtual string GetCategoryDescription()
        {
            return Category.GetName();
        }

        public virtual bool HasStatBonus(StatType stat)
        {
            return false;
        }

        public virtual void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            damageInfo = null;
            specialInfo = null;
            speedInfo = null;
            dpsInfo = null;
        }

        public abstract string GetLogDescription();

        public abstract string GetStoryDescription();

        public abstract bool CanFighterUse(FighterType fighter);

        #endregion

        #region Overrides

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            //Nothing
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Location.SendTo(session, tested);
        }

        protected override void OnChanged()
        {
            _value = int.MinValue;
            base.OnChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only R1 to R6 are valid; any other rarity, NULL included, throws, so
        /// GetRepairConditionCost fails for such items.
        /// </summary>
        private static int GetRepairCostFormulaMod(RarityType rarity)
        {
            switch (rarity)
            {
                case RarityType.R1:
                    return 24;
                case RarityType.R2:
                    return 24;
                case RarityType.R3:
                    return 22;
                case RarityType.R4:
                    return 22;
                case RarityType.R5:
                    return 20;
                case RarityType.R6:
                    return 20;
                default:
                    throw new EnumValueException();
            }
        }

        #endregion
    }
}
