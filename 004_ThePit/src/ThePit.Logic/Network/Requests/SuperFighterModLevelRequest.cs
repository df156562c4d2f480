/*
 * Sends a fighter id and a level to the server. Get fills one shared instance, and on the server
 * Execute hands the request to IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModLevelRequest : ClientRequest
	{
		public int FighterId;
		public byte Level;

	    public static SuperFighterModLevelRequest Get(PitFighter fighter, int level)
	    {
	        _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            // level is cast to byte, so only 0–255 arrive unchanged; the size of 5 is the
            // four-byte id plus this byte.
            _cache.Level = (byte)level;
	        return _cache;
	    }

	    private static readonly SuperFighterModLevelRequest _cache = new SuperFighterModLevelRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperFighterModLevel;
		protected override int GetCacheBufferSize()
		{
			return 5;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(Level);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Level = data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
