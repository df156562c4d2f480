/*
 * Asks a player whether to take part in a battle. Get fills one shared static instance from a
 * dungeon node, a battle id and a battle name. On the client, Execute resolves the dungeon and
 * node, builds the prompt text, and shows an accept-decline dialog whose accept action is a
 * BattleJoinRequest for that battle.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class ShowBattleJoinPromptCommand : ServerCommand
    {
        /// <summary>
        /// One instance is shared by every Get call. Each call overwrites it, so a reference
        /// returned earlier shows the newest values.
        /// </summary>
        private static readonly ShowBattleJoinPromptCommand _cache = new ShowBattleJoinPromptCommand();

        public int DungeonId;
        public byte NodeX;
        public byte NodeY;
        public string BattleName;

        public int BattleId;

        public override byte TypeIdentityByte => PitCommandType.CommandShowBattleJoinPrompt;

        protected override int GetCacheBufferSize()
        {
            // Example: BattleName "Brawl" gives 4 + 1 + 1 + 6 + 4 = 16. BattleName must be
            // non-null.
            return 4 + 1 + 1 + (BattleName.Length + 1) + 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(DungeonId);
            data.Write(NodeX);
            data.Write(NodeY);
            data.Write(BattleName);
            // BattleId comes after the name on the wire, and Deserialize reads it in that same
            // position.
            data.Write(BattleId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            DungeonId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();
            BattleName = data.GetString();
            BattleId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var dungeon = client.Dungeons.Get(DungeonId);
            var node = dungeon.GetNode(NodeX, NodeY);
            var request = BattleJoinRequest.Get(BattleId);
            // With BattleName "Brawl", the first line reads "- Brawl -", followed by the node's
            // FullName and the question, each on its own line.
            var text = "- " + BattleName + " -" +
                       "\nBattle at " + node.FullName +
                       "\nDo you wish to control your fighters?";
            // Only an accept request is given; the decline action is null.
            client.ShowAcceptDecline(0, "Join Battle Request", text, request, null);
        }

        public static ShowBattleJoinPromptCommand Get(DungeonNode node, int battleId, string battleName)
        {
            _cache.Cache = null;

            _cache.DungeonId = node.Dungeon.Id;
            _cache.NodeX = node.X;
            _cache.NodeY = node.Y;
            _cache.BattleId = battleId;
            _cache.BattleName = battleName;
            return _cache;
        }
    }
}
