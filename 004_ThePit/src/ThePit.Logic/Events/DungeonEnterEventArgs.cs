/*
 * Defines two debug-filtered game events for a dungeon: a data-less exit event with a fixed log
 * text, and an enter event that holds the dungeon and logs its name in quotes.
 */
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Events
{
    public class DungeonExitEventArgs : GameEventArgs
    {
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Exit Dungeon");
        }
    }
    public class DungeonEnterEventArgs : GameEventArgs
    {
        /// <summary>
        /// Must be non-null by the time GetLogMessage runs, because that method reads its Name.
        /// </summary>
        public readonly PitDungeon Dungeon;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public DungeonEnterEventArgs(PitDungeon dungeon)
        {
            this.Dungeon = dungeon;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // Produces text such as "Start Dungeon 'Caves'".
            sb.Append("Start Dungeon '");
            sb.Append(this.Dungeon.Name);
            sb.Append("'");
        }
    }
}
