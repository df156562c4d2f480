/*
 * Sends one page of item search results as a list of ids. Get turns the items into an id array on
 * a shared instance. On the client, Execute resolves each id through client.Items and raises
 * SearchResultItemsEventArgs with the page number.
 */
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SearchResultItemsCommand : ServerCommand
	{
		private static readonly SearchResultItemsCommand _cache = new SearchResultItemsCommand();
		public byte Page;
	    public int[] ItemIds;

        public override byte TypeIdentityByte => PitCommandType.CommandSearchResultItems;
		protected override int GetCacheBufferSize()
		{
			// The size grows by four per id: an empty page gives 5, and two ids give 5 + 2*4 = 13.
			return 5 + ItemIds.Length * 4;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Page);
			data.Write(ItemIds);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Page = data.GetByte();
			ItemIds = data.GetIntArray();
		}
		public override void Execute(IPitClient client)
		{
			var items = ItemIds.Select(client.Items.Get);
			// ToArray runs the lookups here, keeping the order in which the ids arrived.
			SearchResultItemsEventArgs args = new SearchResultItemsEventArgs(Page, items.ToArray());
			client.FireEvent(args);
		}
		public static SearchResultItemsCommand Get(byte page, IEnumerable<PitItem> values)
		{
			_cache.Cache = null;
			_cache.Page = page;
			_cache.ItemIds = values.Select(o => o.Id).ToArray();
			return _cache;
		}
	}
}
