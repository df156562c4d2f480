/*
 * Sends an item id together with a relic's rarity and stat to the server. Only those two relic
 * properties are sent, each as one byte. Get fills a shared instance, and on the server Execute
 * passes the request to IPitServer.Execute.
 */
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemEnhanceRequest : ClientRequest
	{
		public int ItemId;
		public RarityType RelicRarity;
		public StatType RelicStat;

	    /// <summary>
	    /// Overwrites the single static instance on each call, so a result returned earlier changes
	    /// with it.
	    /// </summary>
	    public static SuperItemEnhanceRequest Get(EquipmentItem item, DungeonRelic relic)
	    {
	        _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.RelicRarity = relic.Rarity;
            _cache.RelicStat = relic.Stat;
	        return _cache;
	    }

	    private static readonly SuperItemEnhanceRequest _cache = new SuperItemEnhanceRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperItemEnhance;
		protected override int GetCacheBufferSize()
		{
			// Four bytes for the id and one each for rarity and stat.
			return 6;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)RelicRarity);
			data.Write((byte)RelicStat);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			RelicRarity = (RarityType)data.GetByte();
			RelicStat = (StatType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
