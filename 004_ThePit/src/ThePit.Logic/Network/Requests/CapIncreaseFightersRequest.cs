/*
 * Sends a request that holds no payload, only its type byte. Get returns one shared instance. On
 * the server, Execute passes itself to IPitServer.Execute, and passing this picks the overload for
 * this request class.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class CapIncreaseFightersRequest : ClientRequest
	{
	    public static CapIncreaseFightersRequest Get()
	    {
	        return _cache;
	    }

	    private static readonly CapIncreaseFightersRequest _cache = new CapIncreaseFightersRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestCapIncreaseFighters;
		protected override int GetCacheBufferSize()
		{
			return 1;
		}
		public override void Serialize(IBinaryBuffer data)
		{}
		public override void Deserialize(IBinaryBuffer data)
		{}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
