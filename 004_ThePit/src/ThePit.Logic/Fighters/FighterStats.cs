/*
 * Holds a fighter's stats as a network-sendable object tied to one PitFighter, with an optional
 * dungeon relic bonus. Changing the relic raises the base change notification. The owning fighter
 * is sent before these stats, and the net command is one reused instance refreshed from current
 * values on each request.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Fighters
{
    public class FighterStats : PitStats
    {
        public readonly PitFighter Fighter;

        private DungeonRelic _relicBonus;

        public DungeonRelic RelicBonus
        {
            get
            {
                return _relicBonus;
            }
            set
            {
                // Assigning the same relic again returns early, so no change notification fires.
                if (_relicBonus == value) return;
                _relicBonus = value;
                OnChanged();
            }
        }

        public FighterStats(PitFighter fighter)
        {
            Fighter = fighter;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Fighter.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }

        private SetFighterStatsCommand _command;
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null) _command = new SetFighterStatsCommand();
            _command.Set(this);
            return _command;
        }
    }
}
