/*
 * Asks the server to remove a player from the guild, sending the player id as one int to the
 * server's Execute overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class GuildKickRequest : ClientRequest
    {
        public int PlayerId;

        public override byte TypeIdentityByte => PitRequestType.RequestGuildKick;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Passing this, typed as GuildKickRequest, selects the matching server overload at
            // compile time.
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: each Get call resets Cache and overwrites PlayerId on it.
        /// </summary>
        private static readonly GuildKickRequest _cache = new GuildKickRequest();

        public static GuildKickRequest Get(PitPlayer player)
        {
            _cache.Cache = null;

            _cache.PlayerId = player.Id;
            return _cache;
        }
    }
}
