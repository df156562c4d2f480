/*
 * A debug-filtered battle event for one fighter pushing another. The pushed fighter fills the base
 * Fighter slot, and the log reads "<attacker> pushed <target>!".
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
    public class FighterPushedEventArgs : FighterBattleActionEventArgs
    {
        public readonly PitFighter Attacker;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        /// <summary>
        /// As with knockback, the target becomes the base Fighter and the action time is 0.
        /// </summary>
        public FighterPushedEventArgs(PitBattle battle, PitFighter attacker, PitFighter target) : base(battle, target, 0)
        {
            this.Attacker = attacker;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // The attacker leads the sentence even though the base Fighter is the target.
            sb.Append(this.Attacker);
            sb.Append(" pushed ");
            sb.Append(this.Fighter);
            sb.Append("!");
        }
    }
}
