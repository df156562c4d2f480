/*
 * Sends a weapon item to clients. It adds the weapon type as one byte after the shared equipment
 * fields, and on the client it updates or creates the WeaponItem with that id.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Items;
    using NUtility.Shared.Network;

    public class CreateWeaponItemCommand : CreateEquipmentItemCommand
    {
        public WeaponType MyType;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateWeaponItem; }
        }

        public void Set(WeaponItem value)
        {
            base.Set(value);

            MyType = value.Type;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            base.Serialize(data);
            // The type byte follows the base fields, and Deserialize reads it in the same place.
            data.Write((byte)MyType);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            base.Deserialize(data);
            MyType = (WeaponType)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // An id held by a non-weapon item gives null from `as`, so a new WeaponItem is built
            // and added.
            var item = client.Items.Get(this.ItemId) as WeaponItem;

            if (item == null)
            {
                item = new WeaponItem { Id = this.ItemId };
                client.Items.Add(item);
            }

            Execute(client, item);
            // The type is applied after the base Execute has copied the shared equipment fields.
            item.Type = MyType;
        }
    }
}
