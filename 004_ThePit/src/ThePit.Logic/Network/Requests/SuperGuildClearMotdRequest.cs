/*
 * A client request to clear a guild's message of the day, identified by guild id. It serializes
 * one int, and Execute passes it to the server. Get reuses a single static instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;


namespace ThePit.Logic.Network.Requests
{
    public class SuperGuildClearMotdRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestSuperClearMotd; } }
        protected override int GetCacheBufferSize()
        {
            // The guild id is the only field.
            return 4; // int
        }

        public int GuildId;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
        private static readonly SuperGuildClearMotdRequest _cache = new SuperGuildClearMotdRequest();
        public static SuperGuildClearMotdRequest Get(PitGuild guild)
        {
            // Each Get overwrites the same object, so an earlier result now carries the newest
            // guild id.
            _cache.Cache = null;
            _cache.GuildId = guild.Id;
            return _cache;
        }
    }
}
