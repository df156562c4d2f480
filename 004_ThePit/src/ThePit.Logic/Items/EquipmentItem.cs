/*
 * Base for items that can be equipped. It adds a per-item stat block and an enchant, and answers
 * stat queries by sending ordinary stats to that block and resist stats to the enchant or the
 * GetResist override. Subclasses decide which slots an item fits and which fighter types may use
 * it, and that list of types can be turned into display text.
 */
using System.Collections.Generic;
using ThePit.Logic.Fighters;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Items
{
    public abstract class EquipmentItem : PitItem
    {
        #region Public Fields

        public readonly EquipmentStats Stats;

        #endregion

        #region Private Fields

        private EnchantType _enchant;

        #endregion

        #region Ctor

        protected EquipmentItem()
        {
            Stats = new EquipmentStats(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unlike most setters here, this one calls OnChanged even when the enchant is unchanged,
        /// which also clears PitItem's cached Value.
        /// </summary>
        public EnchantType Enchant { get { return _enchant; } set { _enchant = value; OnChanged(); } }

        #endregion

        #region Abstract Methods

        public abstract bool CanGoInSlot(EquipmentSlot slot);

        public abstract IEnumerable<FighterType> GetRequiredFighterType();

        #endregion

        #region Overrides

        /// <summary>
        /// A resist counts as a bonus whenever the enchant matches it, whatever the resist amount.
        /// </summary>
        public override bool HasStatBonus(StatType stat)
        {
            if (!stat.IsResist())
                return Stats.Get(stat) > 0;

            return _enchant.IsMatch(stat);
        }

        public override float GetStat(StatType stat)
        {
            if (!stat.IsResist())
                return Stats.Get(stat);

            return GetResist(stat.GetDamage());
        }

        /// <summary>
        /// With no enchant the out values are NULL and 0; otherwise the stat comes from the enchant
        /// and its amount from GetResist, which is 0 unless a subclass overrides it.
        /// </summary>
        public override void GetResistStat(out StatType stat, out float value)
        {
            if (_enchant == EnchantType.NULL)
            {
                stat = StatType.NULL;
                value = 0;
                return;
            }

            stat = _enchant.GetResist();
            value = GetResist(stat.GetDamage());
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            base.PostSendTo(session, tested);
            Stats.SendTo(session, tested);
        }

        #endregion

        #region Public Methods

        public string GetRequiredFightersText()
        {
            return GetRequiredFightersText(GetRequiredFighterType());
        }

        /// <summary>
        /// Null input gives null and an empty sequence gives an empty string; two types give " - A
        /// - B - ", with the names taken for the Human race. The builder goes back to the pool in
        /// finally, even if enumeration throws.
        /// </summary>
        public string GetRequiredFightersText(IEnumerable<FighterType> types)
        {
            if (types == null)
                return null;

            var sb = StringBuilderPool.Pop(256);

            try
            {
                foreach (var t in types)
                {
                    sb.Append(" - ");
                    sb.Append(t.GetName(RaceType.Human));
                }

                if (sb.Length > 0)
                    sb.Append(" - ");

                return sb.ToString();
            }
            finally
            {
                StringBuilderPool.Recycle(sb);
            }
        }

        #endregion
    }
}
