/*
 * Asks the server to ignore a player, sending that player's id as one int to the server's Execute
 * overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class PlayerIgnoreRequest : ClientRequest
    {
        public int PlayerId;

        public override byte TypeIdentityByte => PitRequestType.RequestPlayerIgnore;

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
            // Passing this, typed as PlayerIgnoreRequest, selects the matching server overload at
            // compile time.
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: each Get call resets Cache and overwrites PlayerId, so an earlier
        /// returned reference changes with it.
        /// </summary>
        private static readonly PlayerIgnoreRequest _cache = new PlayerIgnoreRequest();

        public static PlayerIgnoreRequest Get(PitPlayer player)
        {
            _cache.Cache = null;

            _cache.PlayerId = player.Id;
            return _cache;
        }
    }
}
