/*
 * Defines two debug-filtered battle events for a fighter's non-attack turns, resting and guarding.
 * Both log the fighter with the time the action cost, as "(+N T)". The rest event also carries a
 * heal amount.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
    public class FighterRestsEventArgs : FighterBattleActionEventArgs
    {
        /// <summary>
        /// Stored for consumers of the event. The log message prints only the action time, not this
        /// amount.
        /// </summary>
        public readonly int Healed;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public FighterRestsEventArgs(PitBattle battle, PitFighter fighter, int actionTime, int healed) : base(battle, fighter, actionTime)
        {
            this.Healed = healed;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            // Produces text such as "Bob rests... (+20 T)".
            sb.Append(" rests... (+");
            sb.Append(this.ActionTime);
            sb.Append(" T)");
        }
    }
    /// <summary>
    /// Carries no data beyond the fighter and action time from the base class.
    /// </summary>
    public class FighterGuardsEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public FighterGuardsEventArgs(PitBattle battle, PitFighter fighter, int actionTime) : base(battle, fighter, actionTime)
        {
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            sb.Append(" guards... (+");
            sb.Append(this.ActionTime);
            sb.Append(" T)");
        }
    }
}
