/*
 * Sends a player id and a title string to the server. Get fills a shared instance, and Serialize
 * writes the id and then the string. On the server, Execute passes the decoded request to
 * IPitServer.Execute.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SetTitleRequest : ClientRequest
	{
		public int PlayerId;
		public string Title;

	    public static SetTitleRequest Get(PitPlayer player, string title)
	    {
	        _cache.Cache = null;
            _cache.PlayerId = player.Id;
	        _cache.Title = title;
	        return _cache;
	    }

	    private static readonly SetTitleRequest _cache = new SetTitleRequest();

        public override byte TypeIdentityByte => PitRequestType.RequestSetTitle;
		protected override int GetCacheBufferSize()
		{
			// Title must not be null, since its Length feeds the size estimate; a 10-character
			// title gives 15.
			return 5 + Title.Length;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Title);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Title = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}
	}
}
