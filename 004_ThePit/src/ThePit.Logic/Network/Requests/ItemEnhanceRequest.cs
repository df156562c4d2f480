/*
 * Asks the server to apply a relic to an equipment item. Get fills a shared instance from the
 * item's id and the relic's rarity and stat, which are sent as an int and two single bytes. On the
 * server, Execute passes the request to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class ItemEnhanceRequest : ClientRequest
    {
        public int ItemId;
        public RarityType RelicRarity;
        public StatType RelicStat;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestItemEnhance; }
        }

        protected override int GetCacheBufferSize()
        {
            // Counts a 4-byte item id plus 1 byte each for rarity and stat.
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

        private static readonly ItemEnhanceRequest _cache = new ItemEnhanceRequest();

        /// <summary>
        /// Reuses one instance, so the next call replaces the item id, rarity and stat; send each
        /// result before calling Get again.
        /// </summary>
        public static ItemEnhanceRequest Get(EquipmentItem item, DungeonRelic relic)
        {
            _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.RelicRarity = relic.Rarity;
            _cache.RelicStat = relic.Stat;
            return _cache;
        }
    }
}
