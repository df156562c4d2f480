/*
 * Updates a squad's current action and timers on the client and, when the change is worth showing,
 * posts a line of combat text. The two action timers travel only when the action's UseStatusTime
 * returns true, so the message is 9 or 17 bytes long. Execute creates the squad if the client
 * lacks it and applies the new state through ClientSet. It then builds a message from the old and
 * new action, raising ShowCombatTextEventArgs only for squads the local player owns or finds on
 * the squad's node.
 */
#region Using

using System;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetSquadState; } }

        protected override int GetCacheBufferSize()
        {
            // 17 bytes is the largest form. Without status time only SquadId, Action and the
            // protection time are written, which is 9 bytes.
            return 4 // SquadId
                + 1 // Action
                + 4 // ProtectionTimeRemainingSeconds
                + 4 // ActionTimeTotalSeconds
                + 4; // ActionTimeRemainingSeconds
        }

        #endregion

        #region Data

        public int SquadId;

        public SquadAction Action;

        public float ProtectionTimeRemainingSeconds;

        public float ActionTimeTotalSeconds;

        public float ActionTimeRemainingSeconds;

        /// <summary>
        /// Set stamps this with Environment.TickCount, and it stays Int32.MinValue until Set runs.
        /// It is not part of the serialized message.
        /// </summary>
        public int LastSetTickCount = Int32.MinValue;

        #endregion

        #region Setup

        public void Set(SquadState value)
        {
            Cache = null;

            SquadId = value.Squad.Id;
            Action = value.Action;
            ProtectionTimeRemainingSeconds = value.ProtectionTime.RemainingSeconds;
            // Without status time, the two action timer fields keep their earlier values, but
            // Serialize skips them, so those values never reach the wire.
            if (Action.UseStatusTime())
            {
                ActionTimeTotalSeconds = value.ActionTime.TotalSeconds;
                ActionTimeRemainingSeconds = value.ActionTime.RemainingSeconds;
            }

            LastSetTickCount = System.Environment.TickCount;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write((byte)this.Action);
            data.Write(this.ProtectionTimeRemainingSeconds);
            if (this.Action.UseStatusTime())
            {
                data.Write(this.ActionTimeTotalSeconds);
                data.Write(this.ActionTimeRemainingSeconds);
            }
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            this.Action = (SquadAction)data.GetByte();
            this.ProtectionTimeRemainingSeconds = data.GetFloat();
            // This must make the same UseStatusTime check as Serialize, or the stream is misread.
            // In the other branch, zeros are stored so that values left over from an earlier read
            // are not passed to ClientSet.
            if (this.Action.UseStatusTime())
            {
                this.ActionTimeTotalSeconds = data.GetFloat();
                this.ActionTimeRemainingSeconds = data.GetFloat();
            }
            else
            {
                this.ActionTimeTotalSeconds = 0f;
                this.ActionTimeRemainingSeconds = 0f;
            }
        }

        public override void Execute(IPitClient client)
        {
            // Ensure the squad exists
            var squad = client.Squads.Get(SquadId);
            if (squad == null)
            {
                // A squad first seen through this command is created with only its Id and then
                // added, so later commands for the same id find it.
                squad = new PitSquad(false) { Id = SquadId };
                client.Squads.Add(squad);
            }

            var state = squad.State;
            // The old action is read before ClientSet overwrites the state, because the message
            // below depends on the change from old to new.
            var oldAction = state.Action;
            state.ClientSet(
                this.Action,
                this.ActionTimeTotalSeconds,
                this.ActionTimeRemainingSeconds,
                this.ProtectionTimeRemainingSeconds);

            // If the action hasn't actually changed or anything is missing to print it, then
            // don't print anything
            if (this.Action == SquadAction.NULL
                || oldAction == SquadAction.NULL
                || oldAction == this.Action)
                return;

            var node = squad.Node;
            if (node == null) // Squad is still being transferred in
                return;

            // If the squad isn't yours and can't be seen by you, then don't print
            // anything about it
            var myPlayer = client.MyPlayer;
            if (squad.Player != myPlayer
                && !node.Squads.Contains(myPlayer))
                return;

            string localMessage = GetLocalActionMessage(squad, Action, oldAction);
            if (string.IsNullOrEmpty(localMessage))
                return;

            var evt = new ShowCombatTextEventArgs(
                localMessage);
            client.FireEvent(evt);
        }

        private static string GetLocalActionMessage(PitSquad actor, SquadAction action, SquadAction oldAction)
        {
            string actorText = actor.Node.GridDisplayText + ": " + actor.BattleLogDisplayText + " ";

            bool wasActivelyGuarding = oldAction.IsGuarding();
            bool nowActivelyGuarding = action.IsGuarding();
            // Starting to guard comes before every other case and never gets the guard-ends
            // suffix.
            if (nowActivelyGuarding && !wasActivelyGuarding)
                return actorText + "begins to guard...";

            // For example, a squad whose old action was guarding and whose new action is Searching
            // (not a fighting action) gets "<grid text>: <name> searches around... (Guard Ends)".
            string cancelGuardText =
                (wasActivelyGuarding && !nowActivelyGuarding)
                    ? " (Guard Ends)"
                    : "";

            // Any newly fighting action is reported as joining a battle. A fighting action
            // therefore reaches the switch only when the old action was also fighting.
            if (action.IsFighting() && !oldAction.IsFighting())
                return actorText + "joins a battle!" + cancelGuardText;

            switch (action)
            {
                case SquadAction.Attacking:
                    return actorText + "begins an attack!" + cancelGuardText;

                case SquadAction.Searching:
                    return actorText + "searches around..." + cancelGuardText;
                case SquadAction.ExitWorldMap:
                    return actorText + "prepares to exit the dungeon..." + cancelGuardText;
                case SquadAction.Confused:
                    return actorText + "is confused!" + cancelGuardText;
                case SquadAction.Terrified:
                    return actorText + "is terrified!" + cancelGuardText;
                case SquadAction.Puzzled:
                    return actorText + "is puzzled!" + cancelGuardText;
                case SquadAction.MovingRelicNorth:
                    return actorText + "is moving the relic north..." + cancelGuardText;
                case SquadAction.MovingRelicSouth:
                    return actorText + "is moving the relic south..." + cancelGuardText;
                case SquadAction.MovingRelicEast:
                    return actorText + "is moving the relic east..." + cancelGuardText;
                case SquadAction.MovingRelicWest:
                    return actorText + "is moving the relic west..." + cancelGuardText;

                case SquadAction.StartingGuard:
                    return actorText + "prepares to guard..." + cancelGuardText;
            }

            // A guard that ends with no other message still produces the prefix plus " (Guard
            // Ends)". Otherwise null tells Execute to show nothing.
            if (!string.IsNullOrEmpty(cancelGuardText))
                return actorText + cancelGuardText;
            return null;
        }

        #endregion
    }
}
