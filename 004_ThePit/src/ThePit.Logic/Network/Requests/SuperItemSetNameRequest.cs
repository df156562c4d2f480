/*
 * Sends an item id and a new name to the server. Get fills one shared instance, and Serialize
 * writes the id and then the name. On the server, Execute passes the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemSetNameRequest : ClientRequest
	{
		public int ItemId;
		public string Name;

	    public static SuperItemSetNameRequest Get(PitItem item, string name)
	    {
	        _cache.Cache = null;
            _cache.ItemId = item.Id;
	        _cache.Name = name;
	        return _cache;
	    }

	    private static readonly SuperItemSetNameRequest _cache = new SuperItemSetNameRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperItemSetName;
		protected override int GetCacheBufferSize()
		{
			// Name must not be null, since its Length feeds the estimate; a 4-character name gives
			// 9.
			return 5 + Name.Length;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(Name);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Name = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
