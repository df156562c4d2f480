/*
 * Asks the server to apply a relic to a fighter. Get fills a shared instance from the fighter's id
 * and the relic's rarity and stat. Serialize sends the id followed by the two enums as single
 * bytes, and on the server Execute passes the request to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class FighterEnhanceRequest : ClientRequest
    {
        public int FighterId;
        public RarityType RelicRarity;
        public StatType RelicStat;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestFighterEnhance; }
        }

        protected override int GetCacheBufferSize()
        {
            // Counts a 4-byte fighter id plus 1 byte each for rarity and stat.
            return 6;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write((byte)RelicRarity);
            data.Write((byte)RelicStat);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            RelicRarity = (RarityType)data.GetByte();
            RelicStat = (StatType)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly FighterEnhanceRequest _cache = new FighterEnhanceRequest();

        /// <summary>
        /// Reuses one instance, so send the result before calling Get again; the next call
        /// overwrites all three fields and clears Cache.
        /// </summary>
        public static FighterEnhanceRequest Get(PitFighter fighter, DungeonRelic relic)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.RelicRarity = relic.Rarity;
            _cache.RelicStat = relic.Stat;
            return _cache;
        }
    }
}
