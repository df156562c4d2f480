/*
 * A debug-filtered battle event for a fighter's movement action. It stores the FighterAction and
 * exposes four yes/no views of it, but writes no log text.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
    public class FighterDashEventArgs : FighterBattleActionEventArgs
    {
        public readonly FighterAction Action;
        public override ChatFilterType Filter => ChatFilterType.Debug;
        /// <summary>
        /// Each of these properties forwards to a FighterAction extension method of the same name,
        /// so the event itself holds no flags.
        /// </summary>
        public bool IsBlink => this.Action.IsBlink();

        public bool IsDash => this.Action.IsDash();

        public bool IsEvade => this.Action.IsEvade();

        public bool IsShadowStep => this.Action.IsShadowStep();

        public FighterDashEventArgs(PitBattle battle, PitFighter fighter, int actionTime, FighterAction action) : base(battle, fighter, actionTime)
        {
            this.Action = action;
        }
        /// <summary>
        /// Intentionally empty, so this event adds no text to the log.
        /// </summary>
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        }
    }
}
