/*
 * Sends a battle report to the client and shows it. The report serializes itself. Execute swaps
 * its raw ids for client objects (the dungeon node from its coordinates, each player, their
 * fighters and loot items) and raises ShowBattleReportEventArgs with the resolved report.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class ShowBattleReportCommand : ServerCommand
    {
        public BattleReport Report;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowBattleReport; }
        }

        protected override int GetCacheBufferSize()
        {
            return Report.SerializedByteCount;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            Report.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Report = new BattleReport(data);
        }

        public override void Execute(IPitClient client)
        {
            var dungeon = client.Dungeons.Get(Report.DungeonId);
            // If the dungeon id is unknown, the node is set to null and resolution goes on.
            Report.Node = !ReferenceEquals(dungeon, null) ? dungeon.GetNode(Report.NodeX, Report.NodeY) : null;
            foreach (var playerReport in Report.PlayerReports.Values)
            {
                playerReport.Player = client.Players.Get(playerReport.PlayerId);
                foreach (var fighterReport in playerReport.Fighters.Values)
                    fighterReport.Fighter = client.Fighters.Get(fighterReport.FighterId);
                // Loot objects are appended to LootObjectContext, so running Execute twice on the
                // same report would add each loot item twice.
                foreach (var lootId in playerReport.LootIds)
                    playerReport.LootObjectContext.Add(client.Items.Get(lootId));
            }

            var args = new ShowBattleReportEventArgs(Report);
            client.FireEvent(args);
        }
    }
}
