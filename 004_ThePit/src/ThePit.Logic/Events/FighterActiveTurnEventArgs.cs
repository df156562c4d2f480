using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
    public class FighterActiveTurnEventArgs : BattleEventArgs
    {
        public readonly PitFighter Fighter;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        public FighterActiveTurnEventArgs(PitBattle battle, PitFighter fighter) : base(battle)
        {
            this.Fighter = fighter;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            sb.Append("'s turn");
        }
    }
}
