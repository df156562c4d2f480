/*
 * Deploys three fighters as a squad at a dungeon checkpoint. The checkpoint is sent as its
 * dungeon's id plus X and Y bytes, followed by the ids of fighters A, B and C. Serialize and
 * Deserialize keep that exact order.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests {
    public class SquadDeployRequest : ClientRequest {

        public int CheckpointDungeonId;
        public byte CheckpointX;
        public byte CheckpointY;
        public int FighterIdA;
        public int FighterIdB;
        public int FighterIdC;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestSquadDeploy; } }

        protected override int GetCacheBufferSize() {
            // 18 = 4-byte dungeon id + two 1-byte coordinates + three 4-byte fighter ids.
            return 18;
        }

        public override void Serialize(IBinaryBuffer data) {

            //Request
            data.Write(CheckpointDungeonId);
            data.Write(CheckpointX);
            data.Write(CheckpointY);
            data.Write(FighterIdA);
            data.Write(FighterIdB);
            data.Write(FighterIdC);
        }

        public override void Deserialize(IBinaryBuffer data) {

            //Request
            CheckpointDungeonId = data.GetInt();
            CheckpointX = data.GetByte();
            CheckpointY = data.GetByte();
            FighterIdA = data.GetInt();
            FighterIdB = data.GetInt();
            FighterIdC = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Flattens the checkpoint node into a dungeon id and coordinates, and keeps just the three
        /// fighter ids. All four arguments and the checkpoint's Dungeon must be non-null, and the
        /// returned object is the shared static instance.
        /// </summary>
        public static SquadDeployRequest Get(DungeonNode checkpoint, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC) {
            var data = _cache;
            data.Cache = null;

            data.CheckpointDungeonId = checkpoint.Dungeon.Id;
            data.CheckpointX = checkpoint.X;
            data.CheckpointY = checkpoint.Y;
            data.FighterIdA = fighterA.Id;
            data.FighterIdB = fighterB.Id;
            data.FighterIdC = fighterC.Id;

            return data;
        }

        private static readonly SquadDeployRequest _cache = new SquadDeployRequest();
    }
}
