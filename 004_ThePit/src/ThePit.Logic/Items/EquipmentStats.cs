/*
 * Holds an equipment item's stats as a network-sendable object tied to one EquipmentItem, with an
 * optional dungeon relic bonus. Changing the relic raises the base change notification. The owning
 * item is sent before these stats, and the net command is one reused instance refreshed from
 * current values on each request.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Items
{
    public class EquipmentStats : PitStats
    {
        public readonly EquipmentItem Item;

        private DungeonRelic _relicBonus;

        public DungeonRelic RelicBonus
        {
            get
            {
                return _relicBonus;
            }
            set
            {
                // Reassigning the current relic returns early without raising a change.
                if (_relicBonus == value) return;
                _relicBonus = value;
                OnChanged();
            }
        }

        public EquipmentStats(EquipmentItem item)
        {
            Item = item;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Item.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }

        private SetEquipmentStatsCommand _command;
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null) _command = new SetEquipmentStatsCommand();
            _command.Set(this);
            return _command;
        }
    }
}
