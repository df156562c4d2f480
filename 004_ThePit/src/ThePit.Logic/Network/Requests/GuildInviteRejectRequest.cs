/*
 * Declines a guild invitation. ShowGuildInviteCommand offers this request as the dialog's decline
 * action. It sends the guild id as one int to the server's Execute overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class GuildInviteRejectRequest : ClientRequest
    {
        public int GuildId;

        public override byte TypeIdentityByte => PitRequestType.RequestGuildInviteReject;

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
            // Passing this, typed as GuildInviteRejectRequest, selects the matching server
            // overload at compile time.
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: each Get call resets Cache and overwrites GuildId, so an earlier
        /// returned reference changes too.
        /// </summary>
        private static readonly GuildInviteRejectRequest _cache = new GuildInviteRejectRequest();

        public static GuildInviteRejectRequest Get(PitGuild guild)
        {
            _cache.Cache = null;

            _cache.GuildId = guild.Id;
            return _cache;
        }
    }
}
