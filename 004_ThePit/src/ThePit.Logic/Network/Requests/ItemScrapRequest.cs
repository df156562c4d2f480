/*
 * Client request to scrap an item by id. Execute forwards it to the server's handler for this
 * request type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests;

/// <summary>
/// Same as <see cref="ItemRepairRequest"/>
/// </summary>
public class ItemScrapRequest : ClientRequest
{
	public int ItemId;

	private static readonly ItemScrapRequest _cache = new ItemScrapRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestItemScrap; }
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
	/// Shares one static instance whose id is overwritten and Cache cleared on each call, so send
	/// before calling Get again.
	/// </summary>
	public static ItemScrapRequest Get(PitItem item)
	{
		_cache.Cache = null;
		_cache.ItemId = item.Id;
		return _cache;
	}
}
