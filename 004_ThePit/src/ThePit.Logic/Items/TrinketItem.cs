/*
 * Defines the trinket kind of equipment, which fits only the trinket slot and has no fighter-type
 * requirement. Setting Type also caches the category derived from it, and that category drives
 * Category, the sort value and the story text. Resistance comes from rarity when the enchant
 * matches the damage type. The create command sent over the network is one reused instance
 * refreshed on each request.
 */
using System.Collections.Generic;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Items
{
    public class TrinketItem : EquipmentItem
    {
        public override PitItemType ItemType { get { return PitItemType.Trinket; } }

        private TrinketType _type;
        private ItemCategory _category;

        public override ItemCategory Category { get { return _category; } }
        public override string IconFileName { get { return _type.GetIconFileName(); } }
        public override int TypeSortValue { get { return (int)_category; } }

        public TrinketType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value) return;
                _type = value;
                // The category is recomputed only here, which keeps it in step with the type; the
                // change notification fires after both are updated.
                _category = _type.GetItemCategory();
                OnChanged();
            }
        }

        public override float GetResist(DamageType damage)
        {
            if (!Enchant.IsMatch(damage)) return 0;
            // Resistance is the rarity enum's numeric value times 1.5, so a rarity value of 4
            // gives 6; a non-matching enchant gives 0.
            return ((int)Rarity) * 1.5f;
        }

        public override string GetLogDescription()
        {
            return Name + " - Lvl " + Level + " (" + Rarity + ") " + _category + " - " + Condition + "/" + MaxCondition;
        }

        public override string GetStoryDescription()
        {
            switch (_category)
            {
                case ItemCategory.Trinket:
                    return "A trinket of " + Rarity.GetItemName() + " quality";

                case ItemCategory.FighterPet:
                    return "A pet of " + Rarity.GetItemName() + " quality";
            }
            // Any category other than Trinket or FighterPet throws.
            throw new EnumValueException();
        }

        public override bool CanGoInSlot(EquipmentSlot slot)
        {
            return slot == EquipmentSlot.Trinket;
        }

        public override IEnumerable<FighterType> GetRequiredFighterType()
        {
            return null; // no requirements
        }

        public override bool CanFighterUse(FighterType fighter)
        {
            return true; // no requirements
        }

        private CreateTrinketItemCommand _command;
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null) _command = new CreateTrinketItemCommand();
            _command.Set(this);
            return _command;
        }
    }
}
