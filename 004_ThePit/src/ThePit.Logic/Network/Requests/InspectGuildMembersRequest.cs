/*
 * Asks the server about a guild's members, sending the guild id as one int to the server's Execute
 * overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class InspectGuildMembersRequest : ClientRequest
    {
        public int GuildId;

        public override byte TypeIdentityByte => PitRequestType.RequestInspectGuildMembers;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Passing this, typed as InspectGuildMembersRequest, selects the matching server
            // overload at compile time.
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: Get resets Cache and rewrites GuildId, so a reference returned
        /// earlier takes the newest guild.
        /// </summary>
        private static readonly InspectGuildMembersRequest _cache = new InspectGuildMembersRequest();

        public static InspectGuildMembersRequest Get(PitGuild guild)
        {
            _cache.Cache = null;

            _cache.GuildId = guild.Id;
            return _cache;
        }
    }
}
