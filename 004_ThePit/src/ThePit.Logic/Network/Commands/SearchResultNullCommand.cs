/*
 * Reports that a search page has no results. Only the page number is sent, and on the client
 * Execute raises SearchResultNullEventArgs for that page.
 */
using System.Collections.Generic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SearchResultNullCommand : ServerCommand
	{
		/// <summary>
		/// Holds one instance per page number, created on first request and reused after that; Page
		/// never changes once set, so Get does not reset Cache.
		/// </summary>
		private static readonly Dictionary<byte, SearchResultNullCommand> _cache = new Dictionary<byte, SearchResultNullCommand>();
		public byte Page;

        public override byte TypeIdentityByte => PitCommandType.CommandSearchResultNull;
		protected override int GetCacheBufferSize()
		{
			return 1;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Page);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Page = data.GetByte();
		}
		public override void Execute(IPitClient client)
		{
			SearchResultNullEventArgs args = new SearchResultNullEventArgs(Page);
			client.FireEvent(args);
		}
		public static SearchResultNullCommand Get(byte page)
		{
			SearchResultNullCommand result;
			if(!_cache.TryGetValue(page, out result))
			{
				result = new SearchResultNullCommand { Page = page };
				_cache[page] = result;
			}
			return result;
		}
	}
}
