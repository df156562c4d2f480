/*
 * Extends the equipment item creation command with a trinket type, written as one byte after the
 * base fields. Deserialize must read in that same order.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="CreateCampingItemCommand"/>
/// </summary>
public class CreateTrinketItemCommand : CreateEquipmentItemCommand
{
	public TrinketType MyType;

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandCreateTrinketItem; }
	}

	public void Set(TrinketItem value)
	{
		base.Set(value);
		MyType = value.Type;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		base.Serialize(data);
		data.Write((byte) MyType);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		base.Deserialize(data);
		MyType = (TrinketType)data.GetByte();
	}

	public override void Execute(IPitClient client)
	{
		// Reuses the client's existing item with this id, or creates and registers a new trinket
		// if none exists or the existing item is not a trinket.
		TrinketItem item = client.Items.Get(ItemId) as TrinketItem;
		if (item == null)
		{
			item = new TrinketItem(){ Id = ItemId };
			client.Items.Add(item);
		}

		Execute(client, item);
		// Type is applied after the shared equipment fields from the base Execute.
		item.Type = MyType;
	}
}
