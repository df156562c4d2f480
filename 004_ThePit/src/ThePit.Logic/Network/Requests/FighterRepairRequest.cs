/*
 * Sends a repair request naming one fighter by id. The 4-byte id is the only payload, and Execute
 * dispatches to the server overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests {
    public class FighterRepairRequest : ClientRequest {

        public int FighterId;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestFighterRepair; } }

        protected override int GetCacheBufferSize() {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data) {

            data.Write(this.FighterId);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.FighterId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Reuses one static instance: Cache is reset to null and FighterId overwritten, so a
        /// request returned earlier changes too.
        /// </summary>
        public static FighterRepairRequest Get(PitFighter fighter) {
            var cache = _cache;
            cache.Cache = null;

            cache.FighterId = fighter.Id;
            
            return cache;
        }
        private static readonly FighterRepairRequest _cache = new FighterRepairRequest();
    }
}
