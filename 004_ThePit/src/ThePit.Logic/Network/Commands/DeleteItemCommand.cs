/*
 * Tells the client to drop an item by id: Execute removes it from the client's item registry,
 * detaches it from its location and raises ItemDeletedEventArgs.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="DeleteFighterCommand"/>
/// </summary>
public class DeleteItemCommand : ServerCommand
{
	public int ItemId;

	private static readonly DeleteItemCommand _cache = new DeleteItemCommand();

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandDeleteItem; }
	}

	protected override int GetCacheBufferSize()
	{
		// One int id, 4 bytes.
		return 4;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(ItemId);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		ItemId = data.GetInt();
	}

	public override void Execute(IPitClient client)
	{
		var item = client.Items.Remove(ItemId);
		// An unknown id is ignored, with no event.
		if (item == null)
			return;
		item.Location.Remove();

		ItemDeletedEventArgs eventArgs = new ItemDeletedEventArgs(item);
		client.FireEvent(eventArgs);
	}

	public static DeleteItemCommand Get(int itemId)
	{
		// Returns one shared instance; each call overwrites its id, so the result is only valid
		// until the next Get.
		_cache.Cache  = null;
		_cache.ItemId = itemId;
		return _cache;
	}
}
