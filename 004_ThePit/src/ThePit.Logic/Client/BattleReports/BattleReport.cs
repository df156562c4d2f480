/*
 * Holds the result of one battle for the client: a header with the name, dungeon and node
 * coordinates, a report per player keyed by player id, and the multiplayer and PvP flags.
 * Serialize and Deserialize must use the same field order. Node and QuestObjectContext are not
 * serialized, so they exist only on the side that builds the report.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Client.BattleReports
{
    public partial class BattleReport : ISbSerializable
    {
        public DungeonNode Node;
        public Dictionary<int, BattleReportPlayer> PlayerReports = new Dictionary<int, BattleReportPlayer>();
        public HashSet<PitQuest> QuestObjectContext = new HashSet<PitQuest>();
    }

    public partial class BattleReport
    {
        public string BattleName;
        public int DungeonId;
        public byte NodeX;
        public byte NodeY;
        public bool MultiplayerBonus;
        public bool PvP;

        /// <summary>
        /// A size estimate: a fixed 13, plus one per character of BattleName, plus each player
        /// report's own estimate. It throws if BattleName is null.
        /// </summary>
        public int SerializedByteCount => 13 + BattleName.Length + PlayerReports.Values.Sum(o => o.SerializedByteCount);

        public BattleReport()
        {
        }

        public BattleReport(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        public void IncrementQuest(PitPlayer player, PitQuest quest, FighterAiType aiType)
        {
            QuestObjectContext.Add(quest);
            // The indexer throws KeyNotFoundException when the player has no report, but by then
            // the quest has already been added to QuestObjectContext.
            var reportPlayer = PlayerReports[player.Id];
            reportPlayer.IncrementQuest(quest, aiType);
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write(BattleName);
            data.Write(DungeonId);
            data.Write(NodeX);
            data.Write(NodeY);

            // The count is written as a single byte, so the reader's loop can run at most 255
            // times.
            data.Write((byte) PlayerReports.Count);
            foreach (var o in PlayerReports.Values)
                o.Serialize(data);

            data.Write(MultiplayerBonus);
            data.Write(PvP);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            BattleName = data.GetString();
            DungeonId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();

            // The map is cleared so a reused instance does not mix in old reports. Duplicate
            // player ids in the stream collapse to the last one.
            PlayerReports.Clear();
            var length = data.GetByte();
            for (var i = 0; i < length; i++)
            {
                var o = new BattleReportPlayer(data);
                PlayerReports[o.PlayerId] = o;
            }

            MultiplayerBonus = data.GetBool();
            PvP = data.GetBool();
        }
    }
}
