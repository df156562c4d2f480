/*
 * A request with no payload asking the server to recall a guild hall. On the server, Execute
 * passes it to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class GuildHallRecallRequest : ClientRequest
    {
        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestGuildHallRecall; }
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
        /// Get returns one shared instance. It has no fields, so nothing needs resetting between
        /// uses.
        /// </summary>
        private static readonly GuildHallRecallRequest _cache = new GuildHallRecallRequest();
        public static GuildHallRecallRequest Get()
        {
            return _cache;
        }
    }
}
