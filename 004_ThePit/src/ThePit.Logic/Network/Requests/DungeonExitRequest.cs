/*
 * A client request with no payload. On the server, Execute passes the request to the
 * IPitServer.Execute overload for DungeonExitRequest, which does the actual work.
 */
using NUtility.Shared.Network;
using System.Net.Sockets;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Requests
{
    public class DungeonExitRequest : ClientRequest
    {
        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestDungeonExit; }
        }

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// This shared instance has no fields, so Get can return it without resetting anything.
        /// </summary>
        private static readonly DungeonExitRequest _cache = new DungeonExitRequest();
        public static DungeonExitRequest Get()
        {
            return _cache;
        }
    }
}
