/*
 * Searches players by a text filter and a page number. The string is written first, then one page
 * byte, and Deserialize reads them in that order.
 */
using System.Text;
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests {
    public class PlayerSearchRequest : ClientRequest {

		public string Filter;
		public byte Page;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestPlayerSearch; } }

		protected override int GetCacheBufferSize() {
			return 2 + this.Filter.Length;
		}

		public override void Serialize(IBinaryBuffer data) {

			data.Write(this.Filter);
			data.Write(this.Page);
		}

		public override void Deserialize(IBinaryBuffer data) {
			
			this.Filter = data.GetString();
			this.Page = data.GetByte();
		}

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        public static PlayerSearchRequest Get(string filter, int page) {
            var cache = _cache;
            cache.Cache = null;

            cache.Filter = filter;
            // The cast keeps only the low 8 bits: page 3 is sent as 3, page 257 as 1, and -1 as
            // 255.
            cache.Page = (byte)page;
            
            return cache;
        }
        private static readonly PlayerSearchRequest _cache = new PlayerSearchRequest();
    }
}
