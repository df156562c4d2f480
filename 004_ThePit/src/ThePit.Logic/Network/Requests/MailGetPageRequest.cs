/*
 * A client request for one page of mail, identified by a single byte. Get keeps one instance per
 * page number in a static dictionary and returns it on every later call for that page. Execute
 * passes the request to the server.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class MailGetPageRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestMailGetPage; } }
        protected override int GetCacheBufferSize()
        {
            return 1; // byte
        }

        /// <summary>
        /// A byte, so pages run from 0 to 255 and the cache holds at most 256 entries.
        /// </summary>
        public byte Page;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Page);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.Page = data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Entries are added and never removed. Callers share these objects, so changing Page on a
        /// returned request would change what later Get calls return for that key.
        /// </summary>
        private static readonly Dictionary<byte, MailGetPageRequest> _cache = new Dictionary<byte, MailGetPageRequest>();

        public static MailGetPageRequest Get(byte page)
        {
            MailGetPageRequest result;
            // A hit returns the stored object as is, without touching its Cache.
            if (_cache.TryGetValue(page, out result)) return result;
            result = new MailGetPageRequest
            {
                Page = page
            };
            _cache[page] = result;
            return result;
        }
    }
}
