/*
 * Sends a fighter type and a hardcore flag to the server. Get fills a shared instance; the type is
 * sent as one byte and the flag as a bool. On the server, Execute hands the decoded request to
 * IPitServer.Execute.
 */
using System;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class FighterHireRequest : ClientRequest
	{
		public FighterType Type;
        public bool IsHardcore;

	    /// <summary>
	    /// Each call overwrites the fields of the instance returned by earlier calls; FighterType
	    /// values must fit in one byte.
	    /// </summary>
	    public static FighterHireRequest Get(FighterType type, bool isHardcore)
	    {
	        _cache.Cache = null;
            _cache.Type = type;
            _cache.IsHardcore = isHardcore;
	        return _cache;
	    }

	    private static readonly FighterHireRequest _cache = new FighterHireRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestFighterHire;
		protected override int GetCacheBufferSize()
		{
			return 2;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write((byte)Type);
		    data.Write(IsHardcore);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Type = (FighterType)data.GetByte();
		    IsHardcore = data.GetBool();
        }
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
