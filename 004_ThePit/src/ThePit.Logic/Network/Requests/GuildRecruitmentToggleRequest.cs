/*
 * A toggle of guild recruitment with no payload: Serialize and Deserialize write and read nothing,
 * so the type identity byte alone says what to do.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests {
    public class GuildRecruitmentToggleRequest : ClientRequest {
        
        public override byte TypeIdentityByte { get { return PitRequestType.RequestGuildRecruitmentToggle; } }

        protected override int GetCacheBufferSize() {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data) {
        }

        public override void Deserialize(IBinaryBuffer data) {
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Returns the shared instance as is; Cache is not cleared here, and there are no fields to
        /// fill.
        /// </summary>
        public static GuildRecruitmentToggleRequest Get() {
            return _cache;
        }
        private static readonly GuildRecruitmentToggleRequest _cache = new GuildRecruitmentToggleRequest();
    }
}
