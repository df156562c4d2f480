/*
 * Signals entry into a battle as a Debug-filtered game event that keeps the PitBattle for
 * handlers; its log line is fixed text with no battle details.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class BattleEnterEventArgs : GameEventArgs
    {
        public readonly PitBattle Battle;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public BattleEnterEventArgs(PitBattle battle)
        {
            Battle = battle;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Battle Enter");
        }
    }
}
