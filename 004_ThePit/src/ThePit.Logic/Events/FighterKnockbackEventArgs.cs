/*
 * A debug-filtered battle event for a fighter being knocked back. The knocked-back fighter fills
 * the base Fighter slot, and an optional attacker is kept alongside it.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
    public class FighterKnockbackEventArgs : FighterBattleActionEventArgs
    {
        public readonly PitFighter Attacker;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        /// <summary>
        /// The target becomes the base Fighter, and the action time is fixed at 0.
        /// </summary>
        public FighterKnockbackEventArgs(PitBattle battle, PitFighter attacker, PitFighter target) : base(battle, target, 0)
        {
            this.Attacker = attacker;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            sb.Append(" was knocked back");
            // A null attacker drops the " by ..." part, so the text reads just "<fighter> was
            // knocked back!".
            if (this.Attacker != null)
            {
                sb.Append(" by ");
                sb.Append(this.Attacker);
            }
            sb.Append("!");
        }
    }
}
