/*
 * Notifies the client of new loot: a silver amount and the id of an item already sent to the
 * client.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="ShowNewDungeonCommand"/>
/// </summary>
public class ShowNewItemCommand : ServerCommand
{
	public int ItemId;
	public int Silvers;

	private static readonly ShowNewItemCommand _cache = new ShowNewItemCommand();

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandShowNewItem; }
	}

	protected override int GetCacheBufferSize()
	{
		// Two ints, 8 bytes.
		return 8;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(ItemId);
		data.Write(Silvers);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		ItemId = data.GetInt();
		Silvers = data.GetInt();
	}

	public override void Execute(IPitClient client)
	{
		if (Silvers > 0)
		{
			// 12500 silvers shows as "+12,500 Silvers!" with a comma group separator.
			string silvers = "+" + Silvers.ToString("#,0") + " Silvers!";
			client.ShowPopup("Loot Silvers", silvers);
		}

		PitItem item = client.Items.Get(ItemId);
		// The event fires only when the id resolves to a known item.
		if (item != null)
		{
			ShowNewItemEventArgs eventArgs = new ShowNewItemEventArgs(item);
			client.FireEvent(eventArgs);
		}
		
	}

	public static ShowNewItemCommand Get(PitItem item, int silvers)
	{
		_cache.Cache = null;
		// A null item is sent as int.MinValue. The instance is shared, so each Get overwrites the
		// previous values.
		_cache.ItemId = item == null ? int.MinValue : item.Id;
		_cache.Silvers = silvers;
		return _cache;
	}
}
