/*
 * Holds one dungeon as a fixed 16 by 16 grid of nodes stored row by row in a flat array, with the
 * squads present in it and the settings that decide who may enter and fight there. The constructor
 * builds every node before initializing any of them. Spawn queries walk that grid and skip nodes
 * without an exit, disabled nodes and disabled spawn points. Property setters raise OnChanged only
 * when a value really changes. GetNetCommand and SendToWatchers carry the dungeon's state and node
 * updates to client sessions.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
    public class PitDungeon : PitObject
    {
        /// <summary>
        /// Grid side length; nodes use coordinates 0 to 15 on both axes, so the flat array holds
        /// 256 entries.
        /// </summary>
        public const int MAP_SIZE = 16;
        public const int MAX_NODES = MAP_SIZE*MAP_SIZE;
        public readonly PitSquadContainer<PitDungeon> Squads;

        public readonly bool IsServer;
        public readonly PitDungeonServerComponent Server;

        private byte _level;
        private PitGuild _guild;
        private string _region;
        private bool _blockGuildHalls;

        private CreateDungeonCommand _command;

        /// <summary>
        /// Indexed as x + MAP_SIZE * y, so node (3,2) sits at index 35; GetNode and the constructor
        /// must both use this layout.
        /// </summary>
        protected DungeonNode[] _nodes;

        public override IEnumerable<GameEventChannel> EventChannels => null;

        public IEnumerable<DungeonNode> Nodes => _nodes;

        /// <summary>
        /// A dungeon with no guild is public; setting Guild turns it into that guild's hall.
        /// </summary>
        public bool IsPublic => _guild == null;
        /// <summary>
        /// Guild dungeons always allow PvP, while public ones allow it only from level 5, so public
        /// level 4 gives false and level 5 gives true.
        /// </summary>
        public bool IsPvPAllowed => _guild != null || _level >= PVP_LEVEL_MIN;

        /// <summary>
        /// Items may be one level above the dungeon, so a level 3 dungeon accepts items up to level
        /// 4.
        /// </summary>
        public int MaxItemLevel => _level + 1;

        public byte Level
        {
            get { return _level; }
            set
            {
                if (_level == value)
                    return;

                _level = value;
                OnChanged();
            }
        }

        public PitGuild Guild
        {
            get { return _guild; }
            // Keeps the guild's GuildHallDungeon link in step with this dungeon. The old guild is
            // cleared only if it still points here, so a guild that has already moved to another
            // hall keeps that link.
            set
            {
                if (_guild == value)
                    return;

                var oldGuild = _guild;
                _guild = value;

                if (oldGuild != null && oldGuild.GuildHallDungeon == this)
                    oldGuild.GuildHallDungeon = null;

                if (_guild != null)
                    _guild.GuildHallDungeon = this;

                OnChanged();
            }
        }

        public string Region
        {
            get { return _region; }
            set
            {
                if (_region == value)
                    return;

                _region = value;
                OnChanged();
            }
        }

        public bool BlockGuildHalls
        {
            get { return _blockGuildHalls; }
            set
            {
                if (_blockGuildHalls == value)
                    return;

                _blockGuildHalls = value;
                OnChanged();
            }
        }

        public const int PVP_LEVEL_MIN = 5;

        public PitDungeon(bool isServer)
        {
            IsServer = isServer;
            Squads = new PitSquadContainer<PitDungeon>(this);

            Server = isServer ? new PitDungeonServerComponent() : null;

            // Nodes are created in one pass and initialized in a second, so all 256 nodes exist
            // before the first Init call and anything Init looks up through the grid sees a full
            // map.
            _nodes = new DungeonNode[MAX_NODES];

            for (byte x = 0; x < MAP_SIZE; x++)
            {
                for (byte y = 0; y < MAP_SIZE; y++)
                {
                    _nodes[x + MAP_SIZE*y] = new DungeonNode(this, x, y);
                }
            }

            for (byte x = 0; x < MAP_SIZE; x++)
            {
                for (byte y = 0; y < MAP_SIZE; y++)
                {
                    _nodes[x + MAP_SIZE * y].Init();
                }
            }
        }

        public IEnumerable<PitSpawnPoint> GetSpawnPoints()
        {
            // Yields the spawn point itself, while GetSpawnNodes yields its node with the same
            // filters.
            foreach (var node in _nodes)
            {
                if(node.HasExit == false || node.IsDisabled)
                    continue;

                if (node.Server.Spawn == null || node.Server.Spawn.IsDisabled)
                    continue;

                yield return node.Server.Spawn;
            }
        }

        public IEnumerable<DungeonNode> GetSpawnNodes()
        {
            foreach (var node in _nodes)
            {
                if (node.HasExit == false || node.IsDisabled)
                    continue;

                if (node.Server.Spawn == null || node.Server.Spawn.IsDisabled)
                    continue;

                yield return node;
            }
        }

        /// <summary>
        /// Narrows GetSpawnNodes to spawns that match both the faction and the AI type.
        /// </summary>
        public IEnumerable<DungeonNode> GetSpawnNodes(DireFaction faction, FighterAiType aiType)
        {
            foreach (var node in _nodes)
            {
                if (node.HasExit == false || node.IsDisabled)
                    continue;

                var spawn = node.Server.Spawn;
                if (spawn == null || spawn.IsDisabled || spawn.Faction != faction || spawn.AiType != aiType)
                    continue;

                yield return node;
            }
        }

        /// <summary>
        /// Stops at the first matching node, because Any ends the lazy enumeration.
        /// </summary>
        public bool HasSpawnNode(DireFaction faction, FighterAiType aiType)
        {
            return GetSpawnNodes(faction, aiType).Any();
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when nothing matches, so callers must check
        /// for null. DireFaction.NULL, the default, matches every faction.
        /// </summary>
        public Dictionary<DungeonNode, PitSpawnPoint> GetSpawnPoints(FighterAiType aiType, DireFaction faction = DireFaction.NULL)
        {
            Dictionary<DungeonNode, PitSpawnPoint> output = null;

            foreach (var node in GetSpawnNodes())
            {
                var pt = node.Server.Spawn;
                if (pt.AiType != aiType)
                    continue;

                if (faction != DireFaction.NULL)
                {
                    if (faction != pt.Faction)
                        continue;
                }

                if (output == null)
                    output = new Dictionary<DungeonNode, PitSpawnPoint>();

                output[node] = pt;
            }

            return output;
        }

        /// <summary>
        /// Groups the live spawn points by faction and creates each list the first time that
        /// faction is seen. A faction with no spawns has no key at all.
        /// </summary>
        public Dictionary<DireFaction, List<PitSpawnPoint>> GetSpawnsByFaction()
        {
            var output = new Dictionary<DireFaction, List<PitSpawnPoint>>();

            foreach (var node in GetSpawnNodes())
            {
                var pt = node.Server.Spawn;

                List<PitSpawnPoint> points;
                if (!output.TryGetValue(pt.Faction, out points))
                {
                    points = new List<PitSpawnPoint>();
                    output[pt.Faction] = points;
                }

                points.Add(pt);
            }

            return output;
        }

        /// <summary>
        /// Counts the live spawns of one faction by AI type. Any spawn whose type is none of the
        /// four, NULL included, throws EnumValueException.
        /// </summary>
        public void GetSpawnCounts(DireFaction faction, out int deityCount, out int leaderCount, out int officerCount,
            out int minionCount)
        {
            deityCount = 0;
            leaderCount = 0;
            officerCount = 0;
            minionCount = 0;

            foreach (var node in _nodes)
            {
                if(node.HasExit == false || node.IsDisabled)
                    continue;

                var pt = node.Server.Spawn;
                if (pt == null || pt.IsDisabled || pt.Faction != faction)
                    continue;

                switch (pt.AiType)
                {
                    default: throw new EnumValueException();
                    case FighterAiType.Minion: minionCount++; break;
                    case FighterAiType.Officer: officerCount++; break;
                    case FighterAiType.Leader: leaderCount++; break;
                    case FighterAiType.Deity: deityCount++; break;
                }
            }
        }

        /// <summary>
        /// Out-of-range coordinates return null instead of throwing, which lets GetGridNeighbor
        /// step off the edge safely.
        /// </summary>
        public DungeonNode GetNode(int x, int y)
        {
            if (x < 0 || y < 0 || x >= MAP_SIZE || y >= MAP_SIZE)
                return null;

            return _nodes[x + MAP_SIZE * y];
        }

        /// <summary>
        /// North is +Y and east is +X; diagonals combine both. A step off the map, such as W from
        /// (0,5) asking for (-1,5), yields null through GetNode. An undefined direction throws.
        /// </summary>
        internal DungeonNode GetGridNeighbor(DungeonNode source, Direction dir)
        {
            if (source == null)
                return null;

            switch (dir)
            {
                default:
                    throw new EnumValueException();
                case Direction.N: return GetNode(source.X, source.Y + 1);
                case Direction.S: return GetNode(source.X, source.Y - 1);
                case Direction.E: return GetNode(source.X + 1, source.Y);
                case Direction.W: return GetNode(source.X - 1, source.Y);
                case Direction.NW: return GetNode(source.X - 1, source.Y + 1);
                case Direction.NE: return GetNode(source.X + 1, source.Y + 1);
                case Direction.SW: return GetNode(source.X - 1, source.Y - 1);
                case Direction.SE: return GetNode(source.X + 1, source.Y - 1);
            }
        }

        public DungeonNode GetCenterNode()
        {
            // (8,8) is index 136, one step up and right of the exact middle, because the side
            // length is even.
            return GetNode(8, 8);
        }

        /// <summary>
        /// Sends only to players in this dungeon whose session currently lists the node as visible;
        /// players without a session are skipped.
        /// </summary>
        public void SendToWatchers(DungeonNode node, ISbNetCommand command)
        {
            foreach (var player in Squads.Players)
            {
                var session = player.MySession;
                if (session != null && session.MyVisibleNodes.Contains(node))
                    session.Send(command);
            }
        }

        /// <summary>
        /// No other objects are sent around the dungeon's own create command.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            //do nothing
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            //do nothing
        }
        /// <summary>
        /// One CreateDungeonCommand is kept and refilled from the current state on every call, so a
        /// returned command reflects the dungeon only as of that call.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new CreateDungeonCommand();

            _command.Set(this);
            return _command;
        }

        public static string GetDirectionDescription(DungeonNode node)
        {
            // Splits each axis into bands 0 to 4, 5 to 10 and 11 to 15 and names the 3 by 3
            // region. For example, (12,3) is east by X and south by Y, giving "Southeast", and
            // (7,15) gives "North".
            if (node.X <= 4)
            {
                //bottom left corner (southwest)
                if (node.Y <= 4)
                    return "Southwest";

                //top left corner (northwest)
                if (node.Y > 10)
                    return "Northwest";

                //left side (west)
                return "West";
            }

            //if in central x, its central
            if (node.X <= 10)
            {
                //bottom (south)
                if (node.Y <= 4)
                    return "South";

                //top (north)
                if (node.Y > 10)
                    return "North";

                //center
                return "Central";
            }

            //bottom right corner (southeast)
            if (node.Y <= 4)
                return "Southeast";

            //top right corner (northeast)
            if (node.Y > 10)
                return "Northeast";

            //right side (east)
            return "East";
        }
    }
}
