/*
 * Requests to join a guild, sending just the guild's 4-byte id; Execute passes the request on to
 * the server overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests {
    public class GuildJoinRequest : ClientRequest {

        public int GuildId;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestGuildJoin; } }

        protected override int GetCacheBufferSize() {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data) {

            data.Write(this.GuildId);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.GuildId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Only the guild's Id is kept. The same static object is refilled and returned on every
        /// call, so it is valid only until the next call.
        /// </summary>
        public static GuildJoinRequest Get(PitGuild guild) {
            var cache = _cache;
            cache.Cache = null;

            cache.GuildId = guild.Id;
            
            return cache;
        }
        private static readonly GuildJoinRequest _cache = new GuildJoinRequest();
    }
}
