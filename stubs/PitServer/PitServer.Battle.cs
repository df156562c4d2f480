// Stand-in for the game server's battles (stubs/PitServer): joining a battle of the player's squad sends
// that battle with the player's fighter to act; leaving it sends BattleExit and the battle's report.
// Battle actions are printed, not played.
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;

namespace ThePit.Stubs.Server
{
    public partial class PitServer
    {
        #region Battles

        public void Execute(IServerSession session, BattleJoinRequest request)
        {
            PitBattle battle = _world.CreateBattle(request.BattleId, session.Player);
            if (battle == null)
            {
                return;
            }
            session.Battle = battle;

            var tested = new HashSet<ISbNetSendable>();
            foreach (FighterInstance fighter in battle.Fighters.Values)
            {
                fighter.MyFighter.SendTo(session, tested);
            }
            var setBattle = new SetBattleCommand();
            setBattle.Set(battle);
            session.Send(setBattle);
            var setFighters = new SetBattleFightersCommand();
            setFighters.Set(battle);
            session.Send(setFighters);
            session.Send(BattleEnterCommand.Get());
            var setActive = new SetBattleActiveFighterCommand();
            setActive.Set(battle);
            session.Send(setActive);
        }

        public void Execute(IServerSession session, BattleExitRequest request)
        {
            PitBattle battle = session.Battle;
            if (battle == null)
            {
                return;
            }
            session.Battle = null;

            DungeonNode node = battle.Fighters.Values.Select(o => o.MyFighter.Squad?.Node).FirstOrDefault(o => o != null);
            var report = new BattleReport { BattleName = battle.Name, DungeonId = node?.Dungeon.Id ?? 0, NodeX = node?.X ?? 0, NodeY = node?.Y ?? 0 };
            foreach (FighterInstance fighter in battle.Fighters.Values)
            {
                if (!report.PlayerReports.TryGetValue(fighter.Player.Id, out BattleReportPlayer player))
                {
                    player = new BattleReportPlayer { PlayerId = fighter.Player.Id };
                    report.PlayerReports[player.PlayerId] = player;
                }
                fighter.MyBattleReport.GaveUp = request.GiveUp && fighter.Player == session.Player;
                player.Fighters[fighter.Id] = fighter.MyBattleReport;
            }
            session.Send(BattleExitCommand.Get());
            session.Send(new ShowBattleReportCommand { Report = report });
        }

        #endregion
    }
}
