/*
 * Defines an equipment item whose behaviour all comes from its ArmorType. Category, icon, sort
 * value, usable fighter types and move speed are looked up from that type, and resistance comes
 * from the enchant and rarity. Setting Type caches the move speed and raises OnChanged.
 * GetNetCommand packs the item into one reused CreateArmorItemCommand so it can be sent to
 * clients.
 */
namespace ThePit.Logic.Items
{
    using System.Collections.Generic;
    using System.Linq;
    using Fighters;
    using NUtility.Shared.Network;
    using Network.Commands;

    public class ArmorItem : EquipmentItem
    {
        private ArmorType _type;
        /// <summary>
        /// A copy of _type.GetMoveSpeed(), kept in step only by the Type setter.
        /// </summary>
        private int _moveSpeed;
        /// <summary>
        /// Built on first use and then reused for every later send of this item.
        /// </summary>
        private CreateArmorItemCommand _command;

        public override PitItemType ItemType
        {
            get { return PitItemType.Armor; }
        }

        public override ItemCategory Category
        {
            get { return _type.GetItemCategory(); }
        }

        public override string IconFileName
        {
            get { return _type.GetIconFileName(); }
        }

        public override int TypeSortValue
        {
            get { return (int)_type; }
        }

        public int MoveSpeed
        {
            get { return _moveSpeed; }
        }

        public ArmorType Type
        {
            get { return _type; }
            // Returns early when the value is unchanged, so move speed is not recomputed and
            // OnChanged does not fire. Any change updates _moveSpeed before listeners are told.
            set
            {
                if (_type == value)
                    return;

                _type = value;
                _moveSpeed = _type.GetMoveSpeed();
                
                OnChanged();
            }
        }

        /// <summary>
        /// Gives 0 unless the enchant matches the damage type. Otherwise it is 2.5 per step of the
        /// rarity's numeric value, so a rarity cast to 4 gives 10.
        /// </summary>
        public override float GetResist(DamageType damage)
        {
            if (!Enchant.IsMatch(damage))
                return 0;

            return 2.5f * (int)Rarity;
        }

        public override string GetLogDescription()
        {
            return "" + Name + " - Lvl " + Level + " (" + Rarity + ") " + Type + " Armor - " + Condition + "/" + MaxCondition;
        }

        public override string GetStoryDescription()
        {
            return "" + _type + " armor of " + Rarity.GetItemName() + " quality"; 
        }

        public override bool CanGoInSlot(EquipmentSlot slot)
        {
            return slot == EquipmentSlot.Armor;
        }
        
        public override IEnumerable<FighterType> GetRequiredFighterType()
        {
            // Keeps each fighter type in PitConstants.FighterTypes that can use this armor type,
            // the same test CanFighterUse makes for a single type.
            return PitConstants.FighterTypes.Where(o => o.CanUse(_type));
        }

        public override bool CanFighterUse(FighterType fighter)
        {
            return fighter.CanUse(_type);
        }

        public override void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            damageInfo = null;
            // Only plate armor has special info. Damage and DPS are always null for armor.
            specialInfo = _type == ArmorType.Plate ? "Push & Knockback Immunity" : null;
            speedInfo = MoveSpeed + " Move Speed";
            dpsInfo = null;
        }

        /// <summary>
        /// Set copies the item's current state into the shared command on every call, so each call
        /// returns the same object, overwritten.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new CreateArmorItemCommand();

            _command.Set(this);
            return _command;
        }
    }
}
