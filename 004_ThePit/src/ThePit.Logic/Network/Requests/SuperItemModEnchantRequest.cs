/*
 * Sends an item id and an enchant type to the server. Get fills one shared instance, and the
 * enchant is sent as a single byte. On the server, Execute hands the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemModEnchantRequest : ClientRequest
	{
		public int ItemId;
		public EnchantType Enchant;

	    public static SuperItemModEnchantRequest Get(PitItem item, EnchantType enchant)
	    {
	        _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.Enchant = enchant;
	        return _cache;
	    }

	    private static readonly SuperItemModEnchantRequest _cache = new SuperItemModEnchantRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperItemModEnchant;
		protected override int GetCacheBufferSize()
		{
			return 5;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			// EnchantType values must fit in 0–255 to survive this cast and the cast back in
			// Deserialize.
			data.Write((byte)Enchant);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Enchant = (EnchantType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
