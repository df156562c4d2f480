/*
 * Asks the server to move a squad to a node given by X and Y, with a flag saying whether the relic
 * moves too. On the server, Execute passes the request to the matching IPitServer.Execute
 * overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadMoveRequest : ClientRequest
    {
        public int SquadId;
        public byte NodeX;
        public byte NodeY;
        public bool MoveRelic;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestSquadMove; }
        }

        protected override int GetCacheBufferSize()
        {
            // Counts a 4-byte squad id, 1 byte each for NodeX and NodeY, and 1 byte for MoveRelic.
            return 7;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(NodeX);
            data.Write(NodeY);
            data.Write(MoveRelic);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();
            MoveRelic = data.GetBool();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly SquadMoveRequest _cache = new SquadMoveRequest();
        public static SquadMoveRequest Get(PitSquad mySquad, DungeonNode node, bool moveRelic)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            // A null node is sent as coordinates (255, 255). For example, Get(squad, null, false)
            // writes the squad id, then 255, 255 and false.
            _cache.NodeX = node == null ? (byte)255 : node.X;
            _cache.NodeY = node == null ? (byte)255 : node.Y;
            _cache.MoveRelic = moveRelic;
            return _cache;
        }
    }
}
