/*
 * Asks the server to place a guild hall at a dungeon node. The node is identified by its dungeon
 * id and its X and Y bytes, and on the server Execute passes the request to the matching
 * IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class GuildHallDeployRequest : ClientRequest
    {
        public int DungeonId;
        public byte NodeX;
        public byte NodeY;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestGuildHallDeploy; }
        }

        protected override int GetCacheBufferSize()
        {
            // Counts 4 bytes for the dungeon id and 1 byte each for NodeX and NodeY.
            return 6;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(DungeonId);
            data.Write(NodeX);
            data.Write(NodeY);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            DungeonId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly GuildHallDeployRequest _cache = new GuildHallDeployRequest();
        /// <summary>
        /// Copies the node's dungeon id and coordinates into the shared instance and clears Cache;
        /// the next call overwrites them.
        /// </summary>
        public static GuildHallDeployRequest Get(DungeonNode node)
        {
            _cache.Cache = null;
            _cache.DungeonId = node.Dungeon.Id;
            _cache.NodeX = node.X;
            _cache.NodeY = node.Y;
            return _cache;
        }
    }
}
