/*
 * Client request to repair an item by id. Execute forwards it to the server handler for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests;

/// <summary>
/// Same as <see cref="FighterDismissRequest"/>
/// </summary>
public class ItemRepairRequest : ClientRequest
{
	public int ItemId;

	private static readonly ItemRepairRequest _cache = new ItemRepairRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestItemRepair; }
	}

	protected override int GetCacheBufferSize()
	{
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

	public override void Execute(IPitServer server, IServerSession session)
	{
		server.Execute(session, this);
	}

	/// <summary>
	/// Shares one static instance: Cache is cleared and ItemId overwritten on each call, so use the
	/// result before the next Get.
	/// </summary>
	public static ItemRepairRequest Get(PitItem item)
	{
		_cache.Cache  = null;
		_cache.ItemId = item.Id;
		return _cache;
	}
}
