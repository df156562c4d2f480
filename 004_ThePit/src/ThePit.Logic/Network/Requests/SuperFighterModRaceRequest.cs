/*
 * Sends a fighter id and a race to the server. Get fills one shared instance, and on the server
 * Execute hands the request to IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModRaceRequest : ClientRequest
	{
		public int FighterId;
		public RaceType Race;

	    public static SuperFighterModRaceRequest Get(PitFighter fighter, RaceType race)
	    {
	        _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Race = race;
	        return _cache;
	    }

	    private static readonly SuperFighterModRaceRequest _cache = new SuperFighterModRaceRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperFighterModRace;
		protected override int GetCacheBufferSize()
		{
			return 5;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			// Race is sent as one byte and cast back on read, so RaceType values must fit in
			// 0–255; with the four-byte id this gives the size of 5.
			data.Write((byte)Race);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Race = (RaceType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
