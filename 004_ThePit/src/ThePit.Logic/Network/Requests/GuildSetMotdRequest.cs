/*
 * Carries a guild's public and private messages of the day as two strings, serialized in that
 * order and routed to the server's overload for this type.
 */
namespace ThePit.Logic.Network.Requests
{
    public class GuildSetMotdRequest : ClientRequest
    {
        private static readonly GuildSetMotdRequest _cache = new GuildSetMotdRequest();

        public static GuildSetMotdRequest Get(string publicMotd, string privateMotd)
        {
            _cache.Cache = null;

            _cache.PublicMotd = publicMotd;
            _cache.PrivateMotd = privateMotd;

            return _cache;
        }

        public string PublicMotd;
        public string PrivateMotd;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestGuildSetMotd; }
        }

        protected override int GetCacheBufferSize()
        {
            // Counts one prefix byte per string plus each string's character count: for "Hello"
            // and "Members only" that is 2 + 5 + 12 = 19. A null string throws here, because
            // Length is read directly.
            return 2 + PublicMotd.Length + PrivateMotd.Length;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(PublicMotd);
            data.Write(PrivateMotd);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Reads in the order Serialize writes, public first and then private; swapping them
            // would swap the two messages.
            PublicMotd = data.GetString();
            PrivateMotd = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
