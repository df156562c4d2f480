/*
 * Sends the checkpoints on a player's map, each as a dungeon id plus an X and a Y byte. Set
 * flattens the player's checkpoint nodes into three parallel arrays. Serialize and Deserialize
 * move a short count followed by one id, X, Y triple per checkpoint. Execute turns each triple
 * back into a node of the named dungeon and replaces the map's checkpoint list.
 */
#region Using

using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerMapCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetPlayerMap; } }

        protected override int GetCacheBufferSize()
        {
            // For example, 3 checkpoints give 4 + 2 + 3 * 6 = 24 bytes.
            return 4 // PlayerId
                + 2 // CheckpointCount
                + CheckpointCount * 6; // (Id)int + X(byte) + Y(byte)
        }

        #endregion

        #region Data

        public int PlayerId;

        public short CheckpointCount;

        /// <summary>
        /// The three arrays are parallel: index i in each describes the same checkpoint, and every
        /// array is CheckpointCount long.
        /// </summary>
        public int[] CheckpointDungeonIds;

        public byte[] CheckpointXs;

        public byte[] CheckpointYs;

        #endregion

        #region Setup

        public void Set(Players.PlayerMap value)
        {
            Cache = null;

            this.PlayerId = value.Player.Id;

            this.CheckpointCount = (short)value.CheckpointCount;
            CheckpointDungeonIds = new int[CheckpointCount];
            CheckpointXs = new byte[CheckpointCount];
            CheckpointYs = new byte[CheckpointCount];
            int index = 0;
            // Checkpoints must yield exactly CheckpointCount nodes. One extra would run past the
            // end of the arrays, and fewer would leave zero entries that still get sent.
            foreach (var node in value.Checkpoints)
            {
                CheckpointDungeonIds[index] = node.Dungeon.Id;
                CheckpointXs[index] = node.X;
                CheckpointYs[index] = node.Y;
                index++;
            }
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(CheckpointCount);
            for (int i = 0; i < CheckpointCount; i++)
            {
                data.Write(CheckpointDungeonIds[i]);
                data.Write(CheckpointXs[i]);
                data.Write(CheckpointYs[i]);
            }
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            CheckpointCount = data.GetShort();
            CheckpointDungeonIds = new int[CheckpointCount];
            CheckpointXs = new byte[CheckpointCount];
            CheckpointYs = new byte[CheckpointCount];
            for (int i = 0; i < CheckpointCount; i++)
            {
                CheckpointDungeonIds[i] = data.GetInt();
                CheckpointXs[i] = data.GetByte();
                CheckpointYs[i] = data.GetByte();
            }
        }

        public override void Execute(IPitClient client)
        {
            var player = client.Players.Get(PlayerId);
            var map = player.Map;

            // A fresh array replaces map.Checkpoints whole instead of editing it. Every dungeon id
            // must already resolve on the client.
            var nodes = new DungeonNode[CheckpointCount];
            for (int i = 0; i < CheckpointCount; i++)
            {
                var dungeon = client.Dungeons.Get(CheckpointDungeonIds[i]);
                nodes[i] = dungeon.GetNode(CheckpointXs[i], CheckpointYs[i]);
            }
            map.Checkpoints = nodes;
        }

        #endregion
    }
}
