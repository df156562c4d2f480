/*
 * Sends an item id and a player name to the server. Get fills one shared instance, and Serialize
 * writes the id and then the name. On the server, Execute passes the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemMoveRequest : ClientRequest
	{
		public int ItemId;
		public string PlayerName;

	    public static SuperItemMoveRequest Get(PitItem item, string playerName)
	    {
	        _cache.Cache = null;
            _cache.ItemId = item.Id;
	        _cache.PlayerName = playerName;
	        return _cache;
	    }

	    private static readonly SuperItemMoveRequest _cache = new SuperItemMoveRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSuperItemMove;
		protected override int GetCacheBufferSize()
		{
			// PlayerName must not be null, since its Length feeds the estimate; a 7-character name
			// gives 5 + 7 = 12.
			return 5 + PlayerName.Length;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(PlayerName);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			PlayerName = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
