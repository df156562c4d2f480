/*
 * Defines a battle-exit game event that carries no data, uses the debug chat filter and writes
 * only a fixed message to the log.
 */
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class BattleExitEventArgs : GameEventArgs
    {
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Exit Battle");
        }
    }
}
