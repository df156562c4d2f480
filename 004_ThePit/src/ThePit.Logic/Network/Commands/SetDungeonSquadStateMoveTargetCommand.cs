/*
 * Sets a squad's move target, a dungeon node plus a relic-moving flag, on the client. DungeonId
 * doubles as a marker: int.MinValue means no node, and then Serialize and Deserialize both skip
 * the coordinates, so the two must stay in step. Execute creates a placeholder squad if needed and
 * resolves the node through the client's dungeons.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateMoveTargetCommand : ServerCommand
    {
        public int SquadId;
        public bool MoveRelic;
        public int DungeonId;
        public byte NodeX;
        public byte NodeY;

        public override byte TypeIdentityByte => PitCommandType.CommandSetSquadStateMoveTarget;

        protected override int GetCacheBufferSize()
            => (sizeof(int) * 2) + 1 + (sizeof(byte) * 2);

        public void Set(PitSquad squad, DungeonNode node, bool moveRelic)
        {
            this.Cache = null;
            this.SquadId = squad.Id;
            this.MoveRelic = moveRelic;

            if (node != null)
            {
                this.DungeonId = node.Dungeon.Id;
                this.NodeX = node.X;
                this.NodeY = node.Y;
            }
            else
            {
                // NodeX and NodeY keep their previous values here, but they are not written while
                // DungeonId is int.MinValue.
                this.DungeonId = int.MinValue;
            }
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.SquadId);
            data.Write(this.DungeonId);
            data.Write(this.MoveRelic);

            if (DungeonId != int.MinValue)
            {
                data.Write(this.NodeX);
                data.Write(this.NodeY);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
            this.DungeonId = data.GetInt();
            this.MoveRelic = data.GetBool();

            if (DungeonId != int.MinValue)
            {
                this.NodeX = data.GetByte();
                this.NodeY = data.GetByte();
            }
        }

        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Get(this.SquadId);
            if (squad == null)
            {
                squad = new PitSquad(false)
                {
                    Id = this.SquadId,
                };
                client.Squads.Add(squad);
            }
            {
                var dungeon = client.Dungeons.Get(this.DungeonId);
                // If the dungeon is not found the node is null, and the squad gets a null move
                // target.
                var node = dungeon?.GetNode(this.NodeX, this.NodeY);

                squad.State.SetMoveTarget(node, this.MoveRelic, false);
            }
        }
    }
}
