/*
 * Sends one page of fighter search results as a list of ids. Get turns the fighters into an id
 * array on a shared instance. On the client, Execute looks each id up in client.Fighters and
 * raises SearchResultFightersEventArgs with the page number.
 */
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SearchResultFightersCommand : ServerCommand
	{
		private static readonly SearchResultFightersCommand _cache = new SearchResultFightersCommand();
		public byte Page;
	    public int[] FighterIds;

        public override byte TypeIdentityByte => PitCommandType.CommandSearchResultFighters;
		protected override int GetCacheBufferSize()
		{
			// The size grows by four per id: three ids give 5 + 3*4 = 17.
			return 5 + FighterIds.Length*4;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Page);
			data.Write(FighterIds);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Page = data.GetByte();
		    FighterIds = data.GetIntArray();
		}
		public override void Execute(IPitClient client)
		{
		    var fighters = FighterIds.Select(client.Fighters.Get);
			// ToArray runs the lookups at this point, keeping the order in which the ids arrived.
			SearchResultFightersEventArgs args = new SearchResultFightersEventArgs(Page, fighters.ToArray());
			client.FireEvent(args);
		}
		public static SearchResultFightersCommand Get(byte page, IEnumerable<PitFighter> values)
		{
			_cache.Cache = null;
			_cache.Page = page;
			_cache.FighterIds = values.Select(o => o.Id).ToArray();
			return _cache;
		}
	}
}
