/*
 * Sends an armor item to clients. It adds the armor type as one byte after the shared equipment
 * fields, and on the client it fills in or creates the matching ArmorItem.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Items;
    using NUtility.Shared.Network;

    public class CreateArmorItemCommand : CreateEquipmentItemCommand
    {
        public ArmorType MyType;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateArmorItem; }
        }

        public void Set(ArmorItem value)
        {
            base.Set(value);

            MyType = value.Type;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            base.Serialize(data);
            // The type byte comes after the base fields, and Deserialize reads it in that same
            // position.
            data.Write((byte)MyType);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            base.Deserialize(data);
            MyType = (ArmorType)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // If the id is held by an item that is not ArmorItem, `as` gives null and a new
            // ArmorItem is created and added.
            var item = client.Items.Get(this.ItemId) as ArmorItem;

            if (item == null)
            {
                item = new ArmorItem { Id = this.ItemId };
                client.Items.Add(item);
            }

            Execute(client, item);
            // The type is set after the base Execute. The ArmorItem setter then recomputes move
            // speed and raises OnChanged only if the type differs.
            item.Type = MyType;
        }
    }
}
