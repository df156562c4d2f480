/*
 * A weapon item whose stats are mostly computed on demand from its WeaponType together with
 * Enchant, Rarity and Level. Category and MaxDamage are cached lazily behind sentinel values, and
 * OnChanged clears both caches. IsRanged and UsesMagicStat are stored values that are refreshed
 * only when the Type setter changes the type. The class also decides which slots and fighter types
 * may use the weapon, builds log, story and tooltip text, and fills one reusable network command.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using System;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;
using NUtility.Shared.Network;
using NUtility;

namespace ThePit.Logic.Items
{
    public class WeaponItem : EquipmentItem
    {
        private WeaponType mType;
        /// <summary>
        /// ItemCategory.NULL marks the category as not yet computed.
        /// </summary>
        private ItemCategory mCategory;

        private Network.Commands.CreateWeaponItemCommand mCommand;
        public override PitItemType ItemType { get { return PitItemType.Weapon; } }

        public override string IconFileName { get { return mType.GetIconFileName(Enchant); } }

        public override ItemCategory Category
        {
            get
            {
                // Computed on first read from type and enchant, then kept until OnChanged resets
                // it.
                if (mCategory == ItemCategory.NULL) mCategory = mType.GetItemCategory(Enchant);

                return mCategory;
            }
        }

        public override int TypeSortValue { get { return (int)mType; } }

        /// <summary>
        /// Integer division truncates, so an AttackSpeed of 10 gives 3 and an AttackSpeed of 2
        /// gives 0.
        /// </summary>
        public int AttackMissTimeReduction { get { return AttackSpeed / 3; } }

        public int AttackSpeed { get { return mType.GetAttackSpeed(Enchant); } }

        /// <summary>
        /// Within this class only the Type setter assigns IsRanged and UsesMagicStat; UsesMagicStat
        /// uses the Enchant in effect at that moment.
        /// </summary>
        public bool IsRanged { get; private set; }

        public bool UsesMagicStat { get; private set; }

        public bool IsTwoHanded { get { return mType.IsTwoHanded(); } }

        public bool IsOffhand { get { return mType.IsOffhand(); } }

        public bool IsShield { get { return mType.IsShield(); } }

        public int StunBonus { get { return mType.GetStunBonus(Enchant); } }

        public bool CanKnockback { get { return mType.CanKnockback(); } }

        /// <summary>
        /// Twice the cached MaxDamage, so a MaxDamage of 40 gives 80 healing.
        /// </summary>
        public int MaxHealing { get { return MaxDamage*2; } }

        public int RestBonus { get { return mType.GetRestBonus(Enchant, Rarity); } }

        public int ShieldBonus { get { return mType.GetShieldBonus(Rarity); } }

        /// <summary>
        /// int.MinValue means not yet computed; OnChanged puts it back so the next read recomputes
        /// from rarity, level and enchant.
        /// </summary>
        private int _maxDamage = int.MinValue;
        public int MaxDamage
        {
            get
            {
                if (_maxDamage == int.MinValue)
                    _maxDamage = mType.GetMaxDamage(Rarity, Level, Enchant);
                return _maxDamage;
            }
        }

        public bool CanHeal { get { return mType.CanHeal(Enchant); } }

        public bool CanHaste { get { return mType.CanHaste(Enchant); } }

        public bool CanCombatDash { get { return mType.CanCombatDash(Enchant); } }

        public bool CanDualWield { get { return mType.CanDualWield(); } }

        public WeaponType Type
        {
            get { return mType; }
            set
            {
                // Assigning the same type returns early and does not call OnChanged.
                if (mType == value) return;
                mType = value;
                IsRanged = mType.IsRanged();
                UsesMagicStat = mType.UsesMagicStat(Enchant);
                OnChanged();
            }
        }

        protected override ISbNetCommand GetNetCommand()
        {
            // One command object per weapon is created once and refilled on every call, so callers
            // all receive the same instance.
            if (mCommand == null) mCommand = new CreateWeaponItemCommand();
            mCommand.Set(this);
            return mCommand;
        }

        /// <summary>
        /// Weapons provide no resistance to any damage type.
        /// </summary>
        public override float GetResist(DamageType damage) { return 0; }

        public override string GetLogDescription()
        {
            return Name + " - Lvl " + Level + " (" + Rarity + ") " + mType.GetName(Enchant) + " - " + Condition + "/" + MaxCondition;
        }

        public override string GetStoryDescription()
        {
            var name = mType.GetName(Enchant);
            var full = name + " of " + Rarity.GetItemName() + " quality";
            // The article for the weapon name is upper-cased and the rest of the phrase is
            // lower-cased, including the weapon and rarity names.
            return Grammar.GetIndefiniteArticle(name).ToUpper() + " " + full.ToLower();
        }

        public override string GetCategoryDescription() { return mType.GetWeaponCategory(Enchant).GetName(); }

        public override bool CanGoInSlot(EquipmentSlot slot)
        {
            // The main hand accepts any weapon that is not offhand-only, and the offhand slot
            // accepts any weapon that is not two-handed; every other slot is refused.
            switch (slot)
            {
                case EquipmentSlot.MainHandWeapon:
                    return !mType.IsOffhand();
                case EquipmentSlot.OffhandWeapon:
                    return !mType.IsTwoHanded();
                default:
                    return false;
            }
        }

        public override IEnumerable<FighterType> GetRequiredFighterType()
        {
            // Null means any fighter may use the weapon. Otherwise the sequence is a deferred
            // Where over PitConstants.FighterTypes, evaluated each time it is enumerated.
            if (!mType.IsNotClassSpecific())
                return PitConstants.FighterTypes.Where(o => o.CanUse(mType, Enchant));
            return null;
        }

        public override bool CanFighterUse(FighterType fighter) { return fighter.CanUse(mType, Enchant); }

        public override void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            var damType = Enchant.GetDamage();
            var speed = AttackSpeed;
            var max = MaxDamage;
            // Float division of damage by speed; for example 50 / 20 = 2.5 and is shown as "(2.5
            // DPS)". Amounts use the "#,0" format, so 1200 reads as "1,200".
            var dps = (float)MaxDamage/AttackSpeed;
            speedInfo = speed+ " Attack Speed";
            dpsInfo = "(" + dps.ToString("#.0") + " DPS)";
            var dam = max.ToString("#,0") + " " + damType + " Damage";
            if (CanHeal)
                damageInfo = MaxHealing.ToString("#,0") + " Healing & " + dam;
            else
                damageInfo = dam;


            // Comes from a pool and is returned in finally even if formatting throws. Each bonus
            // present is joined with " | ", and specialInfo stays null when there are none.
            var extra = StringBuilderPool.Pop(256);
            try
            {

                if (CanHaste) extra.Append("Haste vs Ally");

                var stun = StunBonus;
                if (stun > 0)
                {
                    if (extra.Length > 0) extra.Append(" | ");
                    extra.Append("+" + stun + " Critical Stun");
                }

                var shield = ShieldBonus;
                if (shield > 0)
                {
                    if (extra.Length > 0) extra.Append(" | ");
                    extra.Append("+" + shield + "% Shield");
                }

                var rest = RestBonus;
                if (rest > 0)
                {
                    if (extra.Length > 0) extra.Append(" | ");
                    extra.Append("+" + rest + "% Rest Heal");
                }

                if (CanKnockback)
                {
                    if (extra.Length > 0) extra.Append(" | ");
                    extra.Append("Knockback");
                }

                specialInfo = extra.Length == 0 ? null : extra.ToString();
            }
            finally
            {
                StringBuilderPool.Recycle(extra);
            }
        }

        protected override void OnChanged()
        {
            // Both lazy caches are cleared before base.OnChanged, so anything it triggers reads
            // freshly computed values.
            mCategory = ItemCategory.NULL;
            _maxDamage = int.MinValue;
            base.OnChanged();
        }
    }
}
