/*
 * Sends a fighter id and a new name to the server. Get fills one shared instance, and Serialize
 * writes the id and then the name. On the server, Execute passes the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterSetNameRequest : ClientRequest
	{
		public int FighterId;
		public string Name;

	    public static SuperFighterSetNameRequest Get(PitFighter fighter, string name)
	    {
	        _cache.Cache = null;
            _cache.FighterId = fighter.Id;
	        _cache.Name = name;
	        return _cache;
	    }

	    private static readonly SuperFighterSetNameRequest _cache = new SuperFighterSetNameRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperFighterSetName;
		protected override int GetCacheBufferSize()
		{
			// Name must not be null, since its Length feeds the estimate; an 8-character name
			// gives 13.
			return 5 + Name.Length;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(Name);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Name = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
