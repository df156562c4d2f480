/*
 * Represents one squad: a player's group of fighters placed in a dungeon and, optionally, on one
 * of its nodes. Fighters are kept in both a list and a hash set, so index lookups and membership
 * checks stay cheap and duplicates are ignored. SetDungeon must run before Node is set to a node
 * of that dungeon. Moving between nodes or dungeons also updates their Squads collections. Network
 * commands are cached and reused, and a dirty flag decides when the node command is refilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
    public class PitSquad : PitObject
    {
        public readonly SquadState State;
        public readonly SquadBattleStatus BattleStatus;

        public readonly bool IsServer;
        public readonly PitSquadClientComponent Client;
        public readonly PitSquadServerComponent Server;

        /// <summary>
        /// Alternate name shown to the owner, and to other players only on a client whose component
        /// enables it.
        /// </summary>
        public string DisplayNameOverride = string.Empty;

        private FighterAiType _aiType;
        private PitPlayer _player;
        private PitDungeon _myDungeon;
        private DungeonNode _node;

        private RaceType _leaderRace;
        private SexType _leaderSex;

        private readonly List<PitFighter> _fightersList = new List<PitFighter>();
        private readonly HashSet<PitFighter> _fightersHash = new HashSet<PitFighter>();

        private CreateSquadCommand _command;

        private SetSquadNodeCommand _setNodeCommand;
        private SetSquadHiddenCommand _hideCommand;
        private ShowSquadMoveCommand[] _moveCommands;
        /// <summary>
        /// Starts true so the first GetSetNodeCommand fills the command; the Node setter sets it
        /// again after every move.
        /// </summary>
        private bool _refreshSetNode = true;

        public override IEnumerable<GameEventChannel> EventChannels => null;

        public bool IsDeleted { get; private set; }

        /// <summary>
        /// AI squads show their AI type, as in "link (Minion)". Player squads add "of" and the
        /// guild link when the player has a guild.
        /// </summary>
        public string BattleLogDisplayText
        {
            get
            {
                if (_aiType != FighterAiType.NULL)
                    return ChatLink + " (" + _aiType + ")";

                if (_player.Guild == null)
                    return ChatLink;

                return ChatLink + " of " + _player.Guild.ChatLink;
            }
        }

        public bool IsAI => _player.IsAI;

        public bool InBattle => BattleStatus.InBattle;

        public DireFaction Faction => _player.Faction;
        public PitGuild Guild => _player.Guild;

        public PitPlayer Player
        {
            get { return _player; }
            set
            {
                if (_player == value)
                    return;

                _player = value;
                OnChanged();
            }
        }

        public PitDungeon MyDungeon => _myDungeon;

        public DungeonNode Node
        {
            get { return _node; }
            set
            {
                // A node from another dungeon is rejected before anything changes, so the squad is
                // never listed in two dungeons at once.
                if (value != null && value.Dungeon != _myDungeon)
                    throw new Exception("Trying to move into new dungeon! Must set PitSquad.Dungeon FIRST!");

                if (_node == value)
                    return;

                var oldNode = _node;
                _node = value;

                // Leaves the old node's squad set and joins the new one, so node membership
                // follows the squad; setting null only leaves.
                if (oldNode != null)
                    oldNode.Squads.Remove(this);
                if (_node != null)
                    _node.Squads.Add(this);

                _refreshSetNode = true;

                OnChanged();
            }
        }

        public int FighterCount => _fightersList.Count;
        public IEnumerable<PitFighter> Fighters => _fightersList;

        public FighterAiType AiType
        {
            get { return _aiType; }
            set
            {
                if (_aiType == value)
                    return;

                _aiType = value;
                OnChanged();
            }
        }

        public RaceType LeaderRace
        {
            get { return _leaderRace; }
            set
            {
                if (_leaderRace == value)
                    return;

                _leaderRace = value;
                OnChanged();
            }
        }

        public SexType LeaderSex
        {
            get { return _leaderSex; }
            set
            {
                if (_leaderSex == value)
                    return;

                _leaderSex = value;
                OnChanged();
            }
        }

        public PitSquad(bool isServer)
        {
            IsServer = isServer;

            State = new SquadState(this);
            BattleStatus = new SquadBattleStatus(this);

            Client = IsServer ? null : new PitSquadClientComponent();
            Server = !IsServer ? null : new PitSquadServerComponent(this);
        }

        /// <summary>
        /// The owner sees the override whenever it is non-empty; everyone else sees it only on a
        /// client set to use overrides.
        /// </summary>
        public string GetDisplayName(PitPlayer myPlayer)
        {
            if (myPlayer == _player)
            {
                if (string.IsNullOrEmpty(DisplayNameOverride))
                    return Name;

                return DisplayNameOverride;
            }

            if (Client != null && Client.UseDisplayNameOverride)
            {
                if (!string.IsNullOrEmpty(DisplayNameOverride))
                    return DisplayNameOverride;
            }

            return Name;
        }

        public PitFighter GetFighter(int index)
        {
            if (index < 0 || index >= _fightersList.Count)
                return null;

            return _fightersList[index];
        }

        public bool Contains(PitFighter fighter)
        {
            return _fightersHash.Contains(fighter);
        }

        public bool HasFighterInLevelRange(int minLevel, int maxLevel)
        {
            return _fightersList.Any(o => o.Level >= minLevel && o.Level <= maxLevel);
        }

        public bool HasItemOverLevel(int level)
        {
            return _fightersList.Any(o => o.Equipment.HasItemOverLevel(level));
        }

        public bool HasFighterOfType(FighterAiType type)
        {
            return _fightersList.Any(o => o.AiType == type);
        }

        public bool HasFighterOfType(FighterType type)
        {
            return _fightersList.Any(o => o.Type == type);
        }

        /// <summary>
        /// Moves the squad from the old dungeon's container to the new one. The current node is
        /// left untouched here.
        /// </summary>
        public void SetDungeon(PitDungeon value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (_myDungeon == value)
                return;

            var oldDungeon = _myDungeon;

            _myDungeon = value;

            if (oldDungeon != null)
                oldDungeon.Squads.Remove(this);

            _myDungeon.Squads.Add(this);

            OnChanged();
        }

        /// <summary>
        /// Staff members always take 1 second. Otherwise the base time is scaled by the current
        /// node's modifier, so a human player moving a relic (4 s) across a node with a modifier of
        /// 1.5 takes 6 s.
        /// </summary>
        public float GetMoveTime(bool moveRelic)
        {
            if (_player != null && _player.StaffMember)
            {
                return 1;
            }

            if (_node == null)
            {
                return GetBaseMoveSpeedSeconds(moveRelic);
            }

            return _node.MoveSpeedMod * GetBaseMoveSpeedSeconds(moveRelic);
        }

        /// <summary>
        /// AI squads move at half the speed of human players, and carrying a relic doubles the time
        /// for both.
        /// </summary>
        public float GetBaseMoveSpeedSeconds(bool moveRelic)
        {
            if (IsAI)
            {
                return moveRelic
                    ? 8f
                    : 4f;
            }

            return moveRelic
                ? 4f
                : 2f;
        }

        public void ClientReset()
        {
            State.ClientReset();
            // Clearing Node through the setter takes the squad out of its node's set and marks the
            // node command for refresh.
            Node = null;
        }

        /// <summary>
        /// Marks the squad deleted first, then detaches it from its node, its player and its
        /// dungeon. The server component is reset last.
        /// </summary>
        public void OnDelete()
        {
            IsDeleted = true;
            ClientReset();

            _player.MySquads.Remove(this);
            _myDungeon.Squads.Remove(this);

            if (Server != null)
                Server.Reset();
        }

        internal void Add(PitFighter fighter)
        {
            // A duplicate fighter returns early, so the list and the set stay in step.
            if (!_fightersHash.Add(fighter))
                return;

            _fightersList.Add(fighter);

            // Only human players track the squads they own; AI players' squads are not added.
            if (!_player.IsAI)
                _player.MySquads.Add(this);
        }

        internal void Remove(PitFighter fighter)
        {
            if (!_fightersHash.Remove(fighter))
                return;

            _fightersList.Remove(fighter);

            // An emptied squad is dropped from its owner's squad list, but it stays in its dungeon
            // until OnDelete.
            if (_fightersList.Count <= 0)
                _player.MySquads.Remove(this);
        }

        /// <summary>
        /// Null on either side means no friendship. Any AI guild counts as a friend of any other AI
        /// guild; human guilds are friends only with themselves.
        /// </summary>
        public bool IsFriend(PitGuild guild)
        {
            if (guild == null || _player.Guild == null)
                return false;

            if (guild.IsAI)
                return _player.Guild.IsAI;

            return guild == _player.Guild;
        }
        /// <summary>
        /// The same player is always a friend, even without a guild.
        /// </summary>
        public bool IsFriend(PitPlayer player)
        {
            return player == _player || IsFriend(player.Guild);
        }
        public bool IsFriend(PitSquad other)
        {
            return IsFriend(other._player);
        }

        /// <summary>
        /// Sends the dungeon and the owning player before the squad's own command, sharing the same
        /// tested set.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            _myDungeon.SendTo(session, tested);
            _player.SendTo(session, tested);
        }

        /// <summary>
        /// Battle status is sent after the squad's command.
        /// </summary>
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            BattleStatus.SendTo(session, tested);
        }

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new CreateSquadCommand();

            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// A squad with no node is sent as hidden. Otherwise the cached command is refilled only
        /// after a move, and later calls return it with the data from its last fill.
        /// </summary>
        public ISbNetCommand GetSetNodeCommand()
        {
            if (_node == null)
                return GetHideCommand();

            if (_setNodeCommand == null)
                _setNodeCommand = new SetSquadNodeCommand();

            if (_refreshSetNode == false)
                return _setNodeCommand;

            _refreshSetNode = false;

            _setNodeCommand.Set(this);
            return _setNodeCommand;
        }

        /// <summary>
        /// Built once with the squad's Id and returned unchanged afterwards.
        /// </summary>
        public ISbNetCommand GetHideCommand()
        {
            if (_hideCommand != null)
                return _hideCommand;

            _hideCommand = new SetSquadHiddenCommand();
            _hideCommand.Set(Id);
            return _hideCommand;
        }

        /// <summary>
        /// Keeps one command per direction in a 10-slot array indexed by the direction's numeric
        /// value. Each command is filled only when first created and is reused unchanged after
        /// that.
        /// </summary>
        public ISbNetCommand GetShowMoveCommand(Direction dir)
        {
            if(_moveCommands == null)
                _moveCommands = new ShowSquadMoveCommand[10];

            var command = _moveCommands[(int)dir];
            if (command == null)
            {
                command = new ShowSquadMoveCommand();
                command.Set(this, dir);

                _moveCommands[(int)dir] = command;
            }

            return command;
        }
    }
}
