/*
 * Sends the player's four toggles to the server as four bools in a fixed order: profanity filter,
 * chat timestamps, dungeon camera snapback and auto-join battles.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests {
    public class SetSettingsRequest : ClientRequest {

		public bool ProfanityFilter;
        public bool ChatTimestamps;
        public bool DungeonCameraSnapback;
        public bool AutoJoinBattles;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestSetSettings; } }

		protected override int GetCacheBufferSize() {
			// 4 = one byte per bool setting.
			return 4;
		}

		public override void Serialize(IBinaryBuffer data) {

			data.Write(this.ProfanityFilter);
            data.Write(this.ChatTimestamps);
            data.Write(this.DungeonCameraSnapback);
            data.Write(this.AutoJoinBattles);
        }

		public override void Deserialize(IBinaryBuffer data) {
			
			this.ProfanityFilter = data.GetBool();
            this.ChatTimestamps = data.GetBool();
            this.DungeonCameraSnapback = data.GetBool();
            this.AutoJoinBattles = data.GetBool();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Copies each flag out of a PlayerSettings value into the shared instance, so later
        /// changes to that object do not alter the request. A fifth setting would need adding to
        /// the fields, both serializers, this copy and the size.
        /// </summary>
        public static SetSettingsRequest Get(PlayerSettings value) {
            var cache = _cache;
            cache.Cache = null;

            cache.ProfanityFilter = value.ProfanityFilter;
            cache.ChatTimestamps = value.ChatTimestamps;
            cache.DungeonCameraSnapback = value.DungeonCameraSnapback;
            cache.AutoJoinBattles = value.AutoJoinBattles;
            
            return cache;
        }
        private static readonly SetSettingsRequest _cache = new SetSettingsRequest();
    }
}
