/*
 * Holds one squad's current action, the timers for that action and for protection, and its
 * movement intent: either a move target node with a relic flag or another squad to follow, where
 * setting one clears the other. On the server, SetMoveTarget and SetFollowTarget can also send the
 * change to the owning player, reusing cached command objects. Action changes go through
 * SetAction, SetMoveAction or ClientSet, which set or reset ActionTime and then call OnChanged.
 * OnChanged marks every cached per-action state command stale, so the next GetSetStateCommand or
 * Publish refills the command before it is sent to the dungeon's watchers.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using NUtility.Shared.Network;
using NUtility.Shared;

namespace ThePit.Logic.Dungeons
{
    public class SquadState : SbMutable
    {
        public readonly PitSquad Squad;
        public readonly PitTimeComponent ActionTime = new PitTimeComponent();
        public readonly PitTimeComponent ProtectionTime = new PitTimeComponent();
        /// <summary>
        /// One reusable state command per action value, created on first request and refilled only
        /// after OnChanged marks it stale.
        /// </summary>
        private readonly Dictionary<SquadAction, SetSquadStateCommand> _setStateCommands = new Dictionary<SquadAction, SetSquadStateCommand>();
        private SquadAction _action;
        private PitSquad _followTarget;
        private DungeonNode _moveTarget;
        private bool _moveRelic;

        /// <summary>
        /// The two clear-move commands and the clear-follow command are filled once when created,
        /// because their contents (this squad, no target, fixed relic flag) never change; the two
        /// set commands are refilled before every send.
        /// </summary>
        private SetSquadStateMoveTargetCommand _clearMoveTargetRelicTrueCommand;
        private SetSquadStateMoveTargetCommand _clearMoveTargetRelicFalseCommand;
        private SetSquadStateMoveTargetCommand _setMoveTargetCommand;
        private SetSquadStateFollowTargetCommand _clearFollowTargetCommand;
        private SetSquadStateFollowTargetCommand _setFollowTargetCommand;

        #region Properties

        /// <summary>
        /// A pending move or follow target can always be cancelled, whatever the action; only when
        /// neither is set does the action itself decide.
        /// </summary>
        public bool CanCancelAction
        {
            get 
            {
                if (_followTarget != null)
                    return true;
                if (_moveTarget != null)
                    return true;
                return _action.CanCancel(); 
            }
        }

        public bool IsIdle { get { return _action.IsIdle(); } }

        public bool IsProtected { get { return ProtectionTime.IsActive; } }

        public bool IsGuarding { get { return _action.IsGuarding(); } }

        public bool IsFighting { get { return _action.IsFighting(); } }

        public bool IsMoving { get { return _action.IsMoving(); } }

        public string StatusText { get { return _action.GetName(); } }

        public SquadAction Action { get { return _action; } }

        public PitSquad FollowTarget { get { return _followTarget; } }

        public DungeonNode MoveTarget { get { return _moveTarget; } }

        public bool MoveRelic { get { return _moveRelic; } }

        #endregion


        public SquadState(PitSquad squad)
        {
            Squad = squad;
        }

        /// <summary>
        /// Returns false when nothing changes or the node belongs to another dungeon. The same node
        /// with a different relic flag is a change. A null node clears the move target but leaves
        /// any follow target alone, while a non-null node drops the follow target. The result is
        /// true even when nothing is sent.
        /// </summary>
        public bool SetMoveTarget(DungeonNode node, bool moveRelic, bool refreshToClient = false)
        {
            if (_moveTarget == node && _moveRelic == moveRelic)
                return false;
            if (node != null && node.Dungeon != Squad.MyDungeon)
                return false;

            _moveTarget = node;
            _moveRelic = moveRelic;
            if (node != null)
                _followTarget = null;

            // The new state is already stored at this point; sending happens only when requested,
            // on the server, and while the owning player is connected.
            if (!refreshToClient || !Squad.IsServer || !Squad.Player.IsConnected)
                return true;

            if (_moveTarget != null)
            {
                if (_setMoveTargetCommand == null)
                    _setMoveTargetCommand = new SetSquadStateMoveTargetCommand();
                _setMoveTargetCommand.Set(Squad, _moveTarget, _moveRelic);
                Squad.Player.Send(_setMoveTargetCommand);
            }
            else if (_moveRelic)
            {
                if (_clearMoveTargetRelicTrueCommand == null)
                {
                    _clearMoveTargetRelicTrueCommand = new SetSquadStateMoveTargetCommand();
                    _clearMoveTargetRelicTrueCommand.Set(Squad, null, true);
                }
                Squad.Player.Send(_clearMoveTargetRelicTrueCommand);
            }
            else
            {
                if (_clearMoveTargetRelicFalseCommand == null)
                {
                    _clearMoveTargetRelicFalseCommand = new SetSquadStateMoveTargetCommand();
                    _clearMoveTargetRelicFalseCommand.Set(Squad, null, false);
                }
                Squad.Player.Send(_clearMoveTargetRelicFalseCommand);
            }
                
            return true;
        }

        /// <summary>
        /// Rejects an unchanged target and the squad itself. A non-null target clears both the move
        /// target and the relic flag; null only clears following.
        /// </summary>
        public bool SetFollowTarget(PitSquad target, bool refreshToClient = false)
        {
            if (_followTarget == target || target == Squad)
                return false;

            _followTarget = target;

            if (target != null)
            {
                _moveTarget = null;
                _moveRelic = false;
            }

            if (!refreshToClient || !Squad.IsServer || !Squad.Player.IsConnected)
                return true;

            if (_followTarget == null)
            {
                if (_clearFollowTargetCommand == null)
                {
                    _clearFollowTargetCommand = new SetSquadStateFollowTargetCommand();
                    _clearFollowTargetCommand.Set(Squad, null);
                }
                Squad.Player.Send(_clearFollowTargetCommand);
            }
            else
            {
                if (_setFollowTargetCommand == null)
                    _setFollowTargetCommand = new SetSquadStateFollowTargetCommand();
                _setFollowTargetCommand.Set(Squad, _followTarget);
                Squad.Player.Send(_setFollowTargetCommand);
            }

            return true;
        }

        public void ClearProtection() { ProtectionTime.Reset(); OnChanged(); }

        public void SetProtection(double totalSeconds)
        {
            ProtectionTime.Set(totalSeconds);
            OnChanged();
        }

        /// <summary>
        /// Only the two guarding combinations are mapped to their non-guarding counterparts; any
        /// other action is left untouched and nothing is published.
        /// </summary>
        public void StopGuarding(bool publish = true)
        {
            switch (_action)
            {
                case SquadAction.FightingAndGuarding:
                    SetAction(SquadAction.FightingNotGuarding);
                    if (publish) Publish();
                    break;
                case SquadAction.IdleAndGuarding:
                    SetAction(SquadAction.IdleNotGuarding);
                    if (publish) Publish();
                    break;
            }
        }

        public void GoIdle(bool publish = true) 
        {
            // Whatever IsGuarding reports for the current action carries over into the idle action
            // chosen here.
            SetAction(IsGuarding ? SquadAction.IdleAndGuarding : SquadAction.IdleNotGuarding);
            if (publish) Publish();
        }

        /// <summary>
        /// For untimed actions only: rejects NULL and any action whose UseStatusTime is true, and
        /// clears ActionTime so no stale countdown remains.
        /// </summary>
        public void SetAction(SquadAction action)
        {
            if (action == SquadAction.NULL)
                throw new ArgumentNullException("action");
            if (action.UseStatusTime())
                throw new Exception("Timed action! (" + action + ") Use Set(action, duration)");
            _action = action;
            ActionTime.Reset();
            OnChanged();
        }

        /// <summary>
        /// Timed counterpart of SetAction: the action must use status time, and ActionTime starts
        /// with the given duration.
        /// </summary>
        public void SetAction(SquadAction action, double durationSeconds)
        {
            if (action == SquadAction.NULL)
                throw new ArgumentNullException("action");
            if (!action.UseStatusTime())
                throw new Exception("Not a timed action! (" + action + ") Use Set(action)");
            _action = action;
            ActionTime.Set(durationSeconds);
            OnChanged();
        }

        /// <summary>
        /// Skips the NULL and timed checks; the action comes from the direction and relic flag, and
        /// it always carries a duration.
        /// </summary>
        public void SetMoveAction(Direction dir, double durationSeconds, bool moveRelic)
        {
            _action = dir.GetSquadMoveAction(moveRelic);
            ActionTime.Set(durationSeconds);
            OnChanged();
        }

        /// <summary>
        /// Takes values as given with no validation, so NULL is allowed here. ActionTime receives
        /// both total and remaining time, while protection receives only its remaining time.
        /// </summary>
        public void ClientSet(SquadAction action, double totalSeconds, double remainingSeconds, double protectionTimeRemaining)
        {
            _action = action;
            ActionTime.Set(totalSeconds, remainingSeconds);
            ProtectionTime.Set(protectionTimeRemaining);
            OnChanged();
        }

        internal void ClientReset()
        {
            _action = SquadAction.NULL;
            ActionTime.Reset();
            ProtectionTime.Reset();
            OnChanged();
        }

        /// <summary>
        /// Looks up the command by the current action. A new command is filled at once. An existing
        /// one is refilled unless its LastSetTickCount equals the current Environment.TickCount,
        /// and OnChanged sets that to int.MinValue so any change forces a refill. The same instance
        /// is returned for the same action.
        /// </summary>
        public ISbNetCommand GetSetStateCommand()
        {
            SetSquadStateCommand command;
            if (!_setStateCommands.TryGetValue(_action, out command))
            {
                command = new SetSquadStateCommand();
                _setStateCommands[_action] = command;
                command.Set(this);
            }
            else if (command.LastSetTickCount != Environment.TickCount)
            {
                command.Set(this);
            }
            return command;
        }

        public void Publish()
        {
            // A squad without a node has no watchers to notify, so nothing is sent.
            var node = Squad.Node;
            if (node != null)
                node.Dungeon.SendToWatchers(node, GetSetStateCommand());
        }

        protected override void OnChanged()
        {
            // The caches are marked stale before base.OnChanged runs, so they are already out of
            // date by the time the base handling happens.
            foreach (var command in _setStateCommands.Values)
                command.LastSetTickCount = int.MinValue;
            base.OnChanged();
        }
    }
}
