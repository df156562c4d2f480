/*
 * Orders one squad to attack another, sent as the attacking squad's id followed by the enemy
 * squad's id. Deserialize reads them back in that order, and Execute hands the request to the
 * server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests {
    public class SquadAttackRequest : ClientRequest {

        public int SquadId;
        public int EnemySquadId;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestSquadAttack; } }

        protected override int GetCacheBufferSize() {
            return 8;
        }

        public override void Serialize(IBinaryBuffer data) {

            data.Write(this.SquadId);
            data.Write(this.EnemySquadId);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.SquadId = data.GetInt();
            this.EnemySquadId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Both squads must be non-null. Only their Ids are stored in the shared static instance,
        /// which the next Get call overwrites.
        /// </summary>
        public static SquadAttackRequest Get(PitSquad squad, PitSquad enemy) {
            var data = _cache;
            data.Cache = null;

            data.SquadId = squad.Id;
            data.EnemySquadId = enemy.Id;

            return data;
        }
        private static readonly SquadAttackRequest _cache = new SquadAttackRequest();
    }
}
