/*
 * Describes one edit at a dungeon node, identified by dungeon id and X/Y coordinates, together
 * with an edit kind, a direction and a map type. Get copies these from a DungeonNode into the
 * shared static instance. Serialize writes them as a 9-byte payload, and Deserialize reads them
 * back in the same order before Execute hands the object to the server.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class GuildHallEditRequest : ClientRequest
    {
        private static readonly GuildHallEditRequest _cache = new GuildHallEditRequest();

        public static GuildHallEditRequest Get(DungeonNode node, GuildHallEdit edit, Direction dir, MapType map)
        {
            _cache.Cache = null;

            // Reads node.Dungeon.Id, so both node and its Dungeon must be non-null. The
            // coordinates go into byte fields, which limits them to 0 to 255.
            _cache.DungeonId = node.Dungeon.Id;
            _cache.NodeX = node.X;
            _cache.NodeY = node.Y;
            _cache.Edit = edit;
            _cache.Dir = dir;
            _cache.Map = map;

            return _cache;
        }

        public int DungeonId;
        public byte NodeX;
        public byte NodeY;

        public GuildHallEdit Edit;
        public Direction Dir;
        public MapType Map;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestGuildHallEdit; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 for DungeonId plus five single bytes (NodeX, NodeY, Edit, Dir, Map) gives 9.
            return 4 + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte);
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(DungeonId);
            data.Write(NodeX);
            data.Write(NodeY);
            data.Write((byte)Edit);
            data.Write((byte)Dir);
            data.Write((byte)Map);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            DungeonId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();
            // Casting back to the enums performs no check, so a byte with no matching member still
            // yields a value of the enum type.
            Edit = (GuildHallEdit)data.GetByte();
            Dir = (Direction)data.GetByte();
            Map = (MapType)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
