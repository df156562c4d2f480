/*
 * Asks the server to create a guild. It carries one name string and goes to the server's Execute
 * overload for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildCreateRequest : ClientRequest
    {
        public string Name;

        public override byte TypeIdentityByte => PitRequestType.RequestGuildCreate;

        protected override int GetCacheBufferSize()
        {
            // The string's Length plus one extra byte, so "Ash" gives 4. Name must be non-null.
            return 1 + Name.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Name);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Name = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: Get resets Cache and replaces Name, so a reference returned earlier
        /// takes the new name.
        /// </summary>
        private static readonly GuildCreateRequest _cache = new GuildCreateRequest();
        public static GuildCreateRequest Get(string name)
        {
            _cache.Cache = null;

            _cache.Name = name;
            return _cache;
        }
    }
}
