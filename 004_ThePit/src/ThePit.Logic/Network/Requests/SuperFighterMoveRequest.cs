/*
 * Sends a fighter id and a player name to the server. Get fills one shared instance, and Serialize
 * writes the id and then the name. On the server, Execute passes the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterMoveRequest : ClientRequest
	{
		public int FighterId;
		public string PlayerName;

	    public static SuperFighterMoveRequest Get(PitFighter fighter, string playerName)
	    {
	        _cache.Cache = null;
            _cache.FighterId = fighter.Id;
	        _cache.PlayerName = playerName;
	        return _cache;
	    }

	    private static readonly SuperFighterMoveRequest _cache = new SuperFighterMoveRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperFighterMove;
		protected override int GetCacheBufferSize()
		{
			// PlayerName must not be null, since its Length feeds the estimate; a 6-character name
			// gives 5 + 6 = 11.
			return 5 + PlayerName.Length;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(PlayerName);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			PlayerName = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
