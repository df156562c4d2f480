/*
 * Abstract base for battle events tied to one fighter. It stores that fighter and an action time,
 * which the shown subclasses print as "(+N T)".
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
    public abstract class FighterBattleActionEventArgs : BattleEventArgs
    {
        public readonly PitFighter Fighter;
        public readonly int ActionTime;
        protected FighterBattleActionEventArgs(PitBattle battle, PitFighter fighter, int actionTime) : base(battle)
        {
            this.Fighter = fighter;
            this.ActionTime = actionTime;
        }
    }
}
