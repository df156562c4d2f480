/*
 * Carries a fighter's four equipment slots from server to client as item ids, with Int32.MinValue
 * standing for an empty slot. Set fills the fields from a FighterEquipment, and Serialize and
 * Deserialize move them as five ints in a fixed order. Execute resolves the ids against the
 * client's items, creating bare placeholder items for ids it lacks, and assigns all four slots.
 * When the fighter belongs to the client's own player and any slot changed, it raises
 * ShowFighterEquipmentChangeEventArgs.
 */
#region Using

using System;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetFighterEquipmentCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetFighterEquipment; } }

        protected override int GetCacheBufferSize()
        {
            // FighterId plus the four slot ids, each a 4-byte int, give 20 bytes, which matches
            // what Serialize writes.
            return 4
                + 4
                + 4
                + 4
                + 4;
        }

        #endregion

        #region Data

        public int FighterId;

        public int MainHandId;

        public int OffhandId;

        public int ArmorId;

        public int TrinketId;

        #endregion

        #region Setup

        public void Set(FighterEquipment value)
        {
            // Cache is dropped here because every field below is about to be replaced.
            Cache = null;

            this.FighterId = value.Fighter.Id;
            // An empty slot becomes Int32.MinValue. Execute reads that as "no item" and never
            // builds a placeholder for it.
            this.MainHandId = value.MainHand == null ? Int32.MinValue : value.MainHand.Id;
            this.OffhandId = value.Offhand == null ? Int32.MinValue : value.Offhand.Id;
            this.ArmorId = value.Armor == null ? Int32.MinValue : value.Armor.Id;
            this.TrinketId = value.Trinket == null ? Int32.MinValue : value.Trinket.Id;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Deserialize must read in this same order: fighter, main hand, offhand, armor,
            // trinket.
            data.Write(this.FighterId);
            data.Write(this.MainHandId);
            data.Write(this.OffhandId);
            data.Write(this.ArmorId);
            data.Write(this.TrinketId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.FighterId = data.GetInt();
            this.MainHandId = data.GetInt();
            this.OffhandId = data.GetInt();
            this.ArmorId = data.GetInt();
            this.TrinketId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var fighter = client.Fighters.Get(FighterId);
            FighterEquipment equipment = fighter.Equipment;

            // The previous slot objects are kept so the check at the end can compare them with the
            // new ones.
            var oldMainHand = equipment.MainHand;
            var oldOffhand = equipment.Offhand;
            var oldArmor = equipment.Armor;
            var oldTrinket = equipment.Trinket;

            // Each as cast yields null when the id is unknown or names an item of another type,
            // and both cases reach the placeholder step below.
            var mainHand = client.Items.Get(MainHandId) as Logic.Items.WeaponItem;
            var offhand = client.Items.Get(OffhandId) as Logic.Items.WeaponItem;
            var armor = client.Items.Get(ArmorId) as Logic.Items.ArmorItem;
            var trinket = client.Items.Get(TrinketId) as Logic.Items.TrinketItem;

            // the client WILL NOT have all items

            if (mainHand == null && MainHandId != Int32.MinValue)
            {
                // A placeholder holds only its Id. Adding it to client.Items means a later lookup
                // of the same id finds this object instead of creating another.
                mainHand = new Logic.Items.WeaponItem { Id = this.MainHandId };
                client.Items.Add(mainHand);
            }

            if (offhand == null && OffhandId != Int32.MinValue)
            {
                offhand = new Logic.Items.WeaponItem { Id = this.OffhandId };
                client.Items.Add(offhand);
            }

            if (armor == null && ArmorId != Int32.MinValue)
            {
                armor = new Logic.Items.ArmorItem { Id = this.ArmorId };
                client.Items.Add(armor);
            }

            if (trinket == null && TrinketId != Int32.MinValue)
            {
                trinket = new Logic.Items.TrinketItem { Id = this.TrinketId };
                client.Items.Add(trinket);
            }

            equipment.MainHand = mainHand;
            equipment.Offhand = offhand;
            equipment.Armor = armor;
            equipment.Trinket = trinket;

            // The event fires only for fighters owned by MyPlayer, and only when at least one slot
            // now holds a different object than before.
            if (client.MyPlayer != null && fighter.Player == client.MyPlayer)
            {
                if (oldMainHand != equipment.MainHand
                    || oldOffhand != equipment.Offhand
                    || oldArmor != equipment.Armor
                    || oldTrinket != equipment.Trinket)
                {
                    var evt = new ShowFighterEquipmentChangeEventArgs(fighter);
                    client.FireEvent(evt);
                }
            }
        }

        #endregion
    }
}
