/*
 * Per-squad state, split into client-only data, server-only bookkeeping and a network-synced
 * battle status. The server component keeps two-sided links consistent. Its spawn node property
 * registers the squad in that node's MySpawnSquads collection, and the pending NPC attack setters
 * pair an attacker with its target by calling each other. SquadBattleStatus stores the battle id,
 * with Int32.MinValue meaning no battle, and reports changes through OnChanged.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
    public class PitSquadClientComponent
    {
        public bool UseDisplayNameOverride = false;
        public DungeonNodeClientComponent LastPositionTracker { get; internal set; }

        public Direction LastMoveDirection;

        public DungeonNode DisplayPathStart;
        public DungeonNode DisplayPathEnd;
        public DungeonNode[] DisplayPath;
    }

    public class PitSquadServerComponent
    {
        public readonly PitSquad Squad;
        public ISbNetCommand LastShowMoveCommand;

        private DungeonNode _mySpawnNode;
        /// <summary>
        /// The setter moves the squad from the old node's MySpawnSquads to the new node's. The
        /// early return on an unchanged value stops the squad from being added twice.
        /// </summary>
        public DungeonNode MySpawnNode
        {
            get
            {
                return _mySpawnNode;
            }
            set
            {
                if (_mySpawnNode == value)
                {
                    return;
                }

                DungeonNode oldSpawnNode = _mySpawnNode;
                _mySpawnNode = value;

                if (oldSpawnNode != null)
                {
                    oldSpawnNode.Server.MySpawnSquads.Remove(Squad);
                }
                if (_mySpawnNode != null)
                {
                    _mySpawnNode.Server.MySpawnSquads.Add(Squad);
                }
            }
        }

        public PitSquad PendingNpcAttacker { get; private set; }
        public PitSquad PendingNpcAttackTarget { get; private set; }

        public PitSquadServerComponent(PitSquad squad)
        {
            Squad = squad;
        }

        /// <summary>
        /// Keeps the rule that if this squad's target is T, then T's attacker is this squad. The
        /// field is set before the partner is called, so the partner's call back finds the value
        /// already in place and returns, which ends the recursion. Example:
        /// A.SetPendingNpcAttackTarget(B) sets A's target to B and calls B.SetPendingNpcAttack(A).
        /// That sets B's attacker to A and calls A back, and A returns at once.
        /// </summary>
        public void SetPendingNpcAttackTarget(PitSquad target)
        {
            if (PendingNpcAttackTarget == target)
            {
                return;
            }

            PitSquad oldTarget = PendingNpcAttackTarget;
            PendingNpcAttackTarget = target;

            // The old link is cleared only if it still points here, so an old target already
            // paired with another attacker is left alone.
            if (oldTarget != null && oldTarget.Server.PendingNpcAttacker == Squad)
            {
                oldTarget.Server.SetPendingNpcAttack(null);
            }
            if (target != null)
            {
                target.Server.SetPendingNpcAttack(Squad);
            }
        }
        public void SetPendingNpcAttack(PitSquad attacker)
        {
            if (PendingNpcAttacker == attacker)
            {
                return;
            }

            PitSquad oldAttacker = PendingNpcAttacker;
            PendingNpcAttacker = attacker;

            if (oldAttacker != null && oldAttacker.Server.PendingNpcAttackTarget == Squad)
            {
                oldAttacker.Server.SetPendingNpcAttackTarget(null);
            }
            if (attacker != null)
            {
                attacker.Server.SetPendingNpcAttackTarget(Squad);
            }
        }

        /// <summary>
        /// Breaks both attack links, on this squad and on its partners, and removes the squad from
        /// its spawn node's list.
        /// </summary>
        public void Reset()
        {
            SetPendingNpcAttack(null);
            SetPendingNpcAttackTarget(null);
            MySpawnNode = null;
        }
    }

    public class SquadBattleStatus : SbNetSendable
    {
        public readonly PitSquad Squad;

        public bool InBattle { get { return _battleId != Int32.MinValue; } }

        public int BattleId
        {
            get
            {
                return _battleId;
            }
            set
            {
                if (_battleId == value)
                {
                    return;
                }
                _battleId = value;
                OnChanged();
            }
        }
        private int _battleId = Int32.MinValue;

        private SetSquadBattleStatusCommand _command;

        public SquadBattleStatus(PitSquad squad)
        {
            Squad = squad;
        }

        /// <summary>
        /// Sends the owning squad to the same session first, passing along the same tested set.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Squad.SendTo(session, tested);
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }
        /// <summary>
        /// One command object is cached and refilled from the current state on every call. A
        /// returned command therefore reflects the latest values only until the next call.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new SetSquadBattleStatusCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}
