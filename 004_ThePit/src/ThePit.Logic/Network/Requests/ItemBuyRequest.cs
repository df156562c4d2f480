/*
 * Client request to buy an item, carrying the item id and the price the client saw. Execute passes
 * it on to the server's handler.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests;

/// <summary>
/// Same as <see cref="BuyInventorySlotsRequest"/>
/// </summary>
public class ItemBuyRequest : ClientRequest
{
	public int ItemId;
	public int Price;

	private static readonly ItemBuyRequest _cache = new ItemBuyRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestItemBuy; }
	}

	protected override int GetCacheBufferSize()
	{
		// Two ints, id and price, 8 bytes.
		return 8;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(ItemId);
		data.Write(Price);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		ItemId = data.GetInt();
		Price  = data.GetInt();
	}

	public override void Execute(IPitServer server, IServerSession session)
	{
		server.Execute(session, this);
	}

	public static ItemBuyRequest Get(PitItem item)
	{
		_cache.Cache   = null;
		_cache.ItemId  = item.Id;
		// The price is the item's SalePrice when the request is built. Each call overwrites the
		// single shared instance.
		_cache.Price   = item.SalePrice;
		return _cache;
	}
}
