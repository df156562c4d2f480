/*
 * Moves a squad to a node in a dungeon on the client. Set records the squad's id plus its node's
 * dungeon id and X, Y position, and Serialize and Deserialize send these as 10 bytes. Execute
 * looks up the dungeon, the node and the squad, then places the squad there.
 */
#region Using

using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadNodeCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetSquadNode; } }

        protected override int GetCacheBufferSize()
        {
            return 4 // SquadId
                + 4 // DungeonId
                + 1 // X
                + 1; // Y
        }

        #endregion

        #region Data

        public int SquadId;

        public int DungeonId;

        public byte X;

        public byte Y;

        #endregion

        #region Setup

        public void Set(PitSquad squad)
        {
            Cache = null;

            SquadId = squad.Id;
            // The squad must have a node when Set is called, because its Dungeon, X and Y are read
            // without a null check.
            var node = squad.Node;
            DungeonId = node.Dungeon.Id;
            X = node.X;
            Y = node.Y;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(DungeonId);
            data.Write(X);
            data.Write(Y);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            DungeonId = data.GetInt();
            X = data.GetByte();
            Y = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            var dungeon = client.Dungeons.Get(DungeonId);
            var node = dungeon.GetNode(X, Y);

            var squad = client.Squads.Get(SquadId);
            // SetDungeon runs before Node is assigned, so the node set next belongs to the dungeon
            // just given to the squad. The squad must already exist on the client.
            squad.SetDungeon(dungeon);
            squad.Node = node;
        }

        #endregion
    }
}
