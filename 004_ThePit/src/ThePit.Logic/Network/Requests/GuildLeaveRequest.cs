/*
 * Asks the server to leave the guild. The request has no fields, so its type alone says what is
 * wanted, and it goes to the server's Execute overload for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildLeaveRequest : ClientRequest
    {
        public override byte TypeIdentityByte => PitRequestType.RequestGuildLeave;

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // nothing
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // nothing
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// The same instance is returned on every call. It has no fields to rewrite, so Get does
        /// not reset Cache as the other requests do.
        /// </summary>
        private static readonly GuildLeaveRequest _cache = new GuildLeaveRequest();

        public static GuildLeaveRequest Get()
        {
            return _cache;
        }
    }
}
