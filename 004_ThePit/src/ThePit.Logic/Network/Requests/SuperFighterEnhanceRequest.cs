/*
 * Sends a fighter id together with a relic's rarity and stat to the server. Only those two relic
 * properties are sent, each as one byte, not the relic itself. Get fills a shared instance, and on
 * the server Execute passes the request to IPitServer.Execute.
 */
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterEnhanceRequest : ClientRequest
	{
		public int FighterId;
		public RarityType RelicRarity;
		public StatType RelicStat;

	    /// <summary>
	    /// Overwrites the single static instance on each call, so a result returned earlier changes
	    /// along with it.
	    /// </summary>
	    public static SuperFighterEnhanceRequest Get(PitFighter fighter, DungeonRelic relic)
	    {
	        _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.RelicRarity = relic.Rarity;
            _cache.RelicStat = relic.Stat;
	        return _cache;
	    }

	    private static readonly SuperFighterEnhanceRequest _cache = new SuperFighterEnhanceRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperFighterEnhance;
		protected override int GetCacheBufferSize()
		{
			// Four bytes for the id and one each for rarity and stat.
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
	}
}
