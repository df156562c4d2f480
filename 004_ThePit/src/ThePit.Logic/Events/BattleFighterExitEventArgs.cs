/*
 * Records one fighter leaving a battle, together with whether it gave up and a hide flag. The
 * event uses the debug chat filter. Its log line names the fighter, and GaveUp picks one of two
 * closing phrases.
 */
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class FighterExitBattleEventArgs : BattleEventArgs
    {
        public readonly PitFighter Fighter;
        public readonly bool GaveUp;
        public readonly bool Hide;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        /// <summary>
        /// The battle goes to the base event. The fighter and both flags are readonly fields, so
        /// they stay fixed for the event's lifetime.
        /// </summary>
        public FighterExitBattleEventArgs(PitBattle battle, PitFighter fighter, bool gaveUp, bool hide) : base(battle)
        {
            this.Fighter = fighter;
            this.GaveUp = gaveUp;
            this.Hide = hide;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            // Only GaveUp shapes the text, for example "<fighter> gave up!" versus "<fighter>
            // exits the battle!". Hide has no effect on the message.
            sb.Append(this.GaveUp ? " gave up!" : " exits the battle!");
        }
    }
}
