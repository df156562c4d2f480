/*
 * Sends a request that holds no payload, only its type byte. Get returns one shared instance. On
 * the server, Execute passes itself on, and passing this selects the IPitServer.Execute overload
 * for this class.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class CapIncreaseItemsRequest : ClientRequest
	{
	    public static CapIncreaseItemsRequest Get()
	    {
	        return _cache;
	    }

	    private static readonly CapIncreaseItemsRequest _cache = new CapIncreaseItemsRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestCapIncreaseItems;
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
