/*
 * Client request to set an item's sale price, sent as an item id and a price. It is built through
 * one shared static instance and handed on the server to the matching server.Execute overload.
 */
namespace ThePit.Logic.Network.Requests
{
    using Items;
    using NUtility.Shared.Network;

    public class ItemSetSalePriceRequest : ClientRequest
    {
        private static readonly ItemSetSalePriceRequest _cache = new ItemSetSalePriceRequest();
        public int ItemId;
        public int Price;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestItemSetSalePrice; }
        }

        protected override int GetCacheBufferSize()
        {
            // Sized for the two ints written by Serialize.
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
            Price = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Only the item's id is kept. The price comes from the caller, not from the item, and each
        /// call overwrites the shared instance.
        /// </summary>
        public static ItemSetSalePriceRequest Get(PitItem item, int price)
        {
            _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.Price = price;

            return _cache;
        }
    }
}
