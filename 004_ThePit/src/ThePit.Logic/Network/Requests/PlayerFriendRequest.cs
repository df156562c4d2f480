/*
 * Sends a friend request for one player, naming them by their 4-byte id; Execute routes it to the
 * matching server overload.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests {
    public class PlayerFriendRequest : ClientRequest {

        public int PlayerId;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestPlayerFriend; } }

		protected override int GetCacheBufferSize() {
			return 4; //Int
		}

		public override void Serialize(IBinaryBuffer data) {

			data.Write(this.PlayerId);
		}

		public override void Deserialize(IBinaryBuffer data) {

			this.PlayerId = data.GetInt();
		}

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Refills and returns the one static instance, clearing Cache first. The player argument
        /// must not be null.
        /// </summary>
        public static PlayerFriendRequest Get(PitPlayer player) {
            var cache = _cache;
            cache.Cache = null;

            cache.PlayerId = player.Id;
            
            return cache;
        }
        private static readonly PlayerFriendRequest _cache = new PlayerFriendRequest();
    }
}
