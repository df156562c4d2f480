/*
 * Models one cell of a dungeon grid: its coordinates, the four-way links to adjacent cells that
 * form walkable paths, its map, weather, checkpoint, relic and portal settings, and the squads
 * standing on it. Connect and Disconnect keep each link set on both cells and recount
 * NeighborCount, which drives most derived flags such as HasExit, IsCulDeSac and the Can...
 * checks. Init must fill the grid neighbor slots before Connect can link anything. Every setter
 * marks a cached SetDungeonNodeCommand as stale, and map, weather, link and default-portal changes
 * also bump LastConfigurationChangedId, with map and weather changes bumping linked neighbors as
 * well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Dungeons
{
    public class DungeonNode : SbHashedObject
    {
        /// <summary>
        /// Exactly one of Client and Server is non-null, chosen in the constructor from
        /// Dungeon.IsServer.
        /// </summary>
        public readonly DungeonNodeClientComponent Client;
        public readonly DungeonNodeServerComponent Server;
        public readonly PitDungeon Dungeon;
        public readonly byte X;
        public readonly byte Y;
        public readonly PitSquadContainer<DungeonNode> Squads;
        /// <summary>
        /// Taken from a static counter shared by every node in the process, so the first node built
        /// gets 0 and each later node gets the next value.
        /// </summary>
        public readonly int UniqueTempId;

        /// <summary>
        /// Walkable links; Connect and Disconnect keep them paired, so when this node's N is set,
        /// that node's S points back here, and likewise for E and W.
        /// </summary>
        public DungeonNode N;
        public DungeonNode S;
        public DungeonNode E;
        public DungeonNode W;
        /// <summary>
        /// Number of non-null N, S, E and W links, recomputed by CalculateNeighborCount after each
        /// link change; 0 means no way in or out.
        /// </summary>
        public int NeighborCount;

        internal int F;
        internal int G;
        internal DungeonNode Parent;

        private static int _uniqueIdInc;
        private string _name = string.Empty;
        /// <summary>
        /// Starts true so the first GetSetCommand call fills the command.
        /// </summary>
        private bool _refreshSetCommand = true;
        
        private DungeonPortalType _defaultPortalType;
        private MapType _map;
        private MapWeather _weather;
        private DungeonRelic _relic;
        private DungeonNode _portalDestination;
        private PitGuild _nodeGuildController;

        /// <summary>
        /// Number of portals currently targeting this node, adjusted on both the old and the new
        /// target by PortalDestination's setter; it can exceed 1 because nothing stops several
        /// portals from sharing a destination.
        /// </summary>
        private int _portalDestinationCount;
        private SetDungeonNodeCommand _command;
        /// <summary>
        /// Bumped only by OnConfigurationChanged; name, checkpoint, relic, guild controller and
        /// portal destination changes mark the command stale without bumping it.
        /// </summary>
        private int _lastConfigurationChangedId;
        private CheckpointType _checkpoint;
        
        /// <summary>
        /// Multiplier derived from the map's travel type whenever Map changes; it stays 1 until a
        /// map is first assigned.
        /// </summary>
        internal float MoveSpeedMod = 1;

        /// <summary>
        /// The node starts with no links and no map; Init and Connect must run before it is
        /// walkable.
        /// </summary>
        public DungeonNode(PitDungeon dungeon, byte x, byte y)
        {
            UniqueTempId = _uniqueIdInc++;
            Dungeon = dungeon;
            X = x;
            Y = y;
            Squads = new PitSquadContainer<DungeonNode>(this);
            Client = dungeon.IsServer ? null : new DungeonNodeClientComponent(this);
            Server = !dungeon.IsServer ? null : new DungeonNodeServerComponent(this);
        }

        public int LastConfigurationChangedId { get { return _lastConfigurationChangedId; } }
        public string FullName { get { return Dungeon.Name + " " + GridDisplayText; } }
        /// <summary>
        /// Shows 1-based coordinates, e.g. X = 0, Y = 2 gives "[1 / 3]".
        /// </summary>
        public string GridDisplayText { get { return "[" + (X + 1) + " / " + (Y + 1) + "]"; } }

        /// <summary>
        /// Yields only linked nodes, in N, S, E, W order; adjacent grid cells without a link are
        /// skipped.
        /// </summary>
        public IEnumerable<DungeonNode> Neighbors
        {
            get
            {
                if (N != null) yield return N;
                if (S != null) yield return S;
                if (E != null) yield return E;
                if (W != null) yield return W;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                _refreshSetCommand = true;
            }
        }
        /// <summary>
        /// A node with no links but with a map and weather set; GetVisibility shows such nodes even
        /// though no link reaches them.
        /// </summary>
        public bool IsScenery { get { return NeighborCount <= 0 && Map != MapType.NULL && Weather != MapWeather.NULL; } }
        /// <summary>
        /// Leaving either field NULL makes the node unusable; Reset leaves Map at NULL, so a reset
        /// node is disabled.
        /// </summary>
        public bool IsDisabled { get { return Map == MapType.NULL || Weather == MapWeather.NULL; } }
        public bool HasExit { get { return NeighborCount > 0; } }
        public bool IsCulDeSac { get { return NeighborCount == 1; } }
        public bool CanBeCheckpoint { get { return !IsDisabled && !IsPortal && HasExit; } }
        /// <summary>
        /// Only in public dungeons: true when this node or any linked (not merely adjacent) node is
        /// a QuickTravel checkpoint. Protected nodes cannot hold guarding squads.
        /// </summary>
        public bool IsProtected
        {
            get
            {
                if (!Dungeon.IsPublic)
                    return false;
                if (Checkpoint == CheckpointType.QuickTravel)
                    return true;
                if (N != null && N.Checkpoint == CheckpointType.QuickTravel)
                    return true;
                if (S != null && S.Checkpoint == CheckpointType.QuickTravel)
                    return true;
                if (E != null && E.Checkpoint == CheckpointType.QuickTravel)
                    return true;
                if (W != null && W.Checkpoint == CheckpointType.QuickTravel)
                    return true;

                return false;
            }
        }
        public CheckpointType Checkpoint
        {
            get { return _checkpoint; }
            set
            {
                if (_checkpoint == value)
                    return;

                _checkpoint = value;
                _refreshSetCommand = true;
            }
        }
        /// <summary>
        /// Changing the default type bumps only this node's configuration id, not its neighbors'.
        /// </summary>
        public DungeonPortalType DefaultPortalType
        {
            get { return _defaultPortalType; }
            set
            {
                if (_defaultPortalType == value)
                    return;

                _defaultPortalType = value;
                OnConfigurationChanged(false);
            }
        }
        /// <summary>
        /// No portal gives NULL. A portal into a dungeon with a guild reports GuildHall whatever
        /// the default is; otherwise the default is used, with NULL mapped to Default.
        /// </summary>
        public DungeonPortalType CurrentPortalType
        {
            get
            {
                if (_portalDestination == null)
                    return DungeonPortalType.NULL;

                if (_portalDestination.Dungeon.Guild != null)
                    return DungeonPortalType.GuildHall;

                return _defaultPortalType == DungeonPortalType.NULL ? DungeonPortalType.Default : _defaultPortalType;
            }
        }
        public MapType Map
        {
            get { return _map; }
            set
            {
                if (_map == value)
                    return;

                _map = value;
                // Travel type and speed modifier are refreshed before the change is announced, and
                // the announcement also reaches linked neighbors.
                TravelType = _map.GetTravelType();
                MoveSpeedMod = TravelType.GetMoveSpeedMod();
                OnConfigurationChanged(true);
            }
        }
        public MapWeather Weather
        {
            get { return _weather; }
            set
            {
                if (_weather == value)
                    return;

                _weather = value;
                OnConfigurationChanged(true);
            }
        }
        public DungeonRelic Relic
        {
            get { return _relic; }
            set
            {
                if (_relic == value)
                    return;

                var old = _relic;
                _relic = value;

                // The old relic is detached only if it still points here, so a relic already moved
                // to another node keeps its new link.
                if (old != null && old.Node == this)
                    old.Node = null;
                if (_relic != null)
                    _relic.Node = this;

                _refreshSetCommand = true;
            }
        }
        public PitGuild NodeGuildController
        {
            get { return _nodeGuildController; }
            set
            {
                if (_nodeGuildController == value)
                    return;

                _nodeGuildController = value;
                _refreshSetCommand = true;
            }
        }
        /// <summary>
        /// Stricter than CanBePortalDestination: a checkpoint or an incoming portal also rules the
        /// node out.
        /// </summary>
        public bool CanBePortal { get { return !IsDisabled && _checkpoint == CheckpointType.NULL && !IsPortal && !IsPortalDestination && HasExit; } }
        public bool CanBePortalDestination { get { return !IsDisabled && !IsPortal && HasExit; } }
        public bool CanBePlayerSpawn { get { return !IsDisabled && !IsPortal && HasExit; } }
        public bool IsPortal { get { return _portalDestination != null; } }
        /// <summary>
        /// Zero when guarding is not allowed; public dungeons use a flat 4, and other dungeons take
        /// the limit from the map type.
        /// </summary>
        public int MaxSquadGuards
        {
            get
            {
                if (!CanSquadsGuard)
                    return 0;
                if (Dungeon.IsPublic)
                    return 4;

                return Map.GetMaxSquadGuards();
            }
        }
        /// <summary>
        /// Needs at least one link, a map and weather, no outgoing portal, and no QuickTravel
        /// protection.
        /// </summary>
        public bool CanSquadsGuard { get { return NeighborCount > 0 && Map != MapType.NULL && Weather != MapWeather.NULL && _portalDestination == null && !IsProtected; } }
        /// <summary>
        /// Guild hall cells are editable unless they hold a checkpoint, use the entrance or
        /// corridor map, or are either end of a portal.
        /// </summary>
        public bool CanGuildHallEdit
        {
            get
            {
                if (Dungeon.Guild == null)
                    return false;
                if (_checkpoint != CheckpointType.NULL)
                    return false;
                if (_map == MapType.GuildHallEntrance)
                    return false;
                if (_map == MapType.GuildHallCorridor)
                    return false;
                if (IsPortal)
                    return false;
                if (IsPortalDestination)
                    return false;

                return true;
            }
        }

        public bool IsGuildEntrance { get { return _portalDestination != null && _portalDestination.Dungeon.Guild != null; } }
        public bool IsPortalDestination { get { return _portalDestinationCount > 0; } }
        public PitDungeon PortalDestinationDungeon { get { return _portalDestination == null ? null : _portalDestination.Dungeon; } }
        public DungeonNode PortalDestination
        {
            get { return _portalDestination; }
            set
            {
                if (_portalDestination == value)
                    return;

                // Checks apply only when a target is assigned and throw an Exception on a bad one;
                // clearing with null skips them all.
                if (value != null)
                {
                    if (value == this) throw new Exception("Node cannot target itself with a portal!");
                    if (IsPortalDestination) throw new Exception("This node is already another portal's destination!");
                    if (value.IsPortal) throw new Exception("Target node being set as portal destination is already a portal!");
                }

                var oldPortalDestination = _portalDestination;
                _portalDestination = value;

                // The old target loses one incoming count before the new target gains one, so
                // switching targets leaves both counts right.
                if (oldPortalDestination != null)
                {
                    oldPortalDestination._portalDestinationCount--;
                    var guild = oldPortalDestination.Dungeon.Guild;
                    //Remove this as the guild entrance if it led into the old destination's guild hall
                    if (guild != null && guild.PublicGuildHallEntrance == this)
                        guild.SetGuildHallEntrance(null);
                }
                
                if (_portalDestination != null)
                {
                    // The new target's incoming count rises, which makes it report
                    // IsPortalDestination and blocks it from becoming a portal itself.
                    _portalDestination._portalDestinationCount++;
                    var guild = _portalDestination.Dungeon.Guild;
                    //Set this as the guild entrance if the destination is in a guild hall
                    if (guild != null)
                        guild.SetGuildHallEntrance(this);
                }

                _refreshSetCommand = true;
            }
        }

        public MapTravelType TravelType { get; private set; }
        /// <summary>
        /// Adjacent cells by position, whether linked or not; filled by Init, and the only cells
        /// Connect will link to.
        /// </summary>
        public DungeonNode GridNeighborN { get; internal set; }
        public DungeonNode GridNeighborS { get; internal set; }
        public DungeonNode GridNeighborE { get; internal set; }
        public DungeonNode GridNeighborW { get; internal set; }
        public DungeonNode GridNeighborNW { get; internal set; }
        public DungeonNode GridNeighborNE { get; internal set; }
        public DungeonNode GridNeighborSE { get; internal set; }
        public DungeonNode GridNeighborSW { get; internal set; }

        /// <summary>
        /// Must run before Connect: while a GridNeighbor slot is null, Connect in that direction
        /// returns null without linking.
        /// </summary>
        internal void Init()
        {
            GridNeighborN = Dungeon.GetGridNeighbor(this, Direction.N);
            GridNeighborS = Dungeon.GetGridNeighbor(this, Direction.S);
            GridNeighborE = Dungeon.GetGridNeighbor(this, Direction.E);
            GridNeighborW = Dungeon.GetGridNeighbor(this, Direction.W);
            GridNeighborNW = Dungeon.GetGridNeighbor(this, Direction.NW);
            GridNeighborNE = Dungeon.GetGridNeighbor(this, Direction.NE);
            GridNeighborSW = Dungeon.GetGridNeighbor(this, Direction.SW);
            GridNeighborSE = Dungeon.GetGridNeighbor(this, Direction.SE);
        }
        
        /// <summary>
        /// Unlinks all four directions first, which also updates the neighbors' counts, then clears
        /// the content. The portal is kept unless resetPortal is true, and Map ends as NULL while
        /// Weather ends as Normal.
        /// </summary>
        public void Reset(bool resetPortal)
        {
            Disconnect(Direction.N);
            Disconnect(Direction.S);
            Disconnect(Direction.E);
            Disconnect(Direction.W);

            Name = "";
            Map = MapType.NULL;
            Weather = MapWeather.Normal;
            if (resetPortal)
                PortalDestination = null;
            NodeGuildController = null;
            Relic = null;
            _checkpoint = CheckpointType.NULL;
        }
        
        /// <summary>
        /// Returns Blocked only for a null target. A guard applies only when both nodes share the
        /// same non-null controller. In a public dungeon it then needs either end to be a
        /// cul-de-sac; elsewhere it needs this node or a linked neighbor to be a guild hall
        /// corridor. The guard is EnemyGuard unless myGuild is that controller, e.g. both nodes
        /// held by guild A, one a cul-de-sac, myGuild B gives EnemyGuard.
        /// </summary>
        public DungeonNodePathStatus GetPathStatus(DungeonNode other, PitGuild myGuild)
        {
            if (other == null)
                return DungeonNodePathStatus.Blocked;

            if (_nodeGuildController == null)
                return DungeonNodePathStatus.Open;
            if (_nodeGuildController != other._nodeGuildController)
                return DungeonNodePathStatus.Open;

            if (Dungeon.IsPublic)
            {
                if (IsCulDeSac || other.IsCulDeSac)
                    return myGuild != _nodeGuildController ? DungeonNodePathStatus.EnemyGuard : DungeonNodePathStatus.AllyGuard;
                return DungeonNodePathStatus.Open;
            }

            
            if (_map == MapType.GuildHallCorridor || ((N != null && N._map == MapType.GuildHallCorridor)
                || (S != null && S._map == MapType.GuildHallCorridor)
                || (E != null && E._map == MapType.GuildHallCorridor)
                || (W != null && W._map == MapType.GuildHallCorridor)))
                return myGuild != _nodeGuildController ? DungeonNodePathStatus.EnemyGuard : DungeonNodePathStatus.AllyGuard;

            return DungeonNodePathStatus.Open;
        }

        /// <summary>
        /// Counts the non-null links among N, S, E and W; e.g. with N and W set it takes the N
        /// branch, then S null, E null and W set, giving 2.
        /// </summary>
        private void CalculateNeighborCount()
        {
            if (N != null)
            {
                if (S != null)
                {
                    NeighborCount = E != null ? W != null ? 4 : 3 : W != null ? 3 : 2;
                }
                else
                {
                    NeighborCount = E != null ? W != null ? 3 : 2 : W != null ? 2 : 1;
                }
            }
            else if (S != null)
            {
                NeighborCount = E != null ? W != null ? 3 : 2 : W != null ? 2 : 1;
            }
            else
            {
                NeighborCount = E != null ? W != null ? 2 : 1 : W != null ? 1 : 0;
            }
        }
        
        public void SetIsConnected(Direction dir, bool connected)
        {
            if (connected)
                Connect(dir);
            else
                Disconnect(dir);
        }

        /// <summary>
        /// Returns the existing neighbor if already linked and null at the grid edge; otherwise it
        /// links both sides, recounts both and marks both changed. Only N, S, E and W are accepted;
        /// diagonals and NULL throw.
        /// </summary>
        public DungeonNode Connect(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    if (N != null)
                        return N;
                    if (GridNeighborN == null)
                        return null;
                    N = GridNeighborN;
                    N.S = this;
                    N.OnConfigurationChanged(false);
                    N.CalculateNeighborCount();
                    CalculateNeighborCount();
                    OnConfigurationChanged(false);
                    return N;
                case Direction.S:
                    if (S != null)
                        return S;
                    if (GridNeighborS == null)
                        return null;
                    S = GridNeighborS;
                    S.N = this;
                    S.OnConfigurationChanged(false);
                    S.CalculateNeighborCount();
                    CalculateNeighborCount();
                    OnConfigurationChanged(false);
                    return S;
                case Direction.E:
                    if (E != null)
                        return E;
                    if (GridNeighborE == null)
                        return null;
                    E = GridNeighborE;
                    E.W = this;
                    E.OnConfigurationChanged(false);
                    E.CalculateNeighborCount();
                    CalculateNeighborCount();
                    OnConfigurationChanged(false);
                    return E;
                case Direction.W:
                    if (W != null)
                        return W;
                    if (GridNeighborW == null)
                        return null;
                    W = GridNeighborW;
                    W.E = this;
                    W.OnConfigurationChanged(false);
                    W.CalculateNeighborCount();
                    CalculateNeighborCount();
                    OnConfigurationChanged(false);
                    return W;
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Mirror of Connect: clears both halves of the link, recounts both nodes and marks both
        /// changed. An absent link returns early with no change, and diagonals and NULL throw.
        /// </summary>
        public void Disconnect(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    if (N == null)
                        return;
                    N.OnConfigurationChanged(false);
                    N.S = null;
                    N.CalculateNeighborCount();
                    N = null;
                    break;
                case Direction.S:
                    if (S == null)
                        return;
                    S.OnConfigurationChanged(false);
                    S.N = null;
                    S.CalculateNeighborCount();
                    S = null;
                    break;
                case Direction.E:
                    if (E == null)
                        return;
                    E.OnConfigurationChanged(false);
                    E.W = null;
                    E.CalculateNeighborCount();
                    E = null;
                    break;
                case Direction.W:
                    if (W == null)
                        return;
                    W.OnConfigurationChanged(false);
                    W.E = null;
                    W.CalculateNeighborCount();
                    W = null;
                    break;
                default:
                    throw new EnumValueException();
            }

            CalculateNeighborCount();
            OnConfigurationChanged(false);
        }

        public bool IsConnected(Direction dir)
        {
            return GetNeighbor(dir) != null;
        }

        /// <summary>
        /// Linked neighbor only; diagonals throw because links are four-way.
        /// </summary>
        public DungeonNode GetNeighbor(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return N;
                case Direction.S:
                    return S;
                case Direction.E:
                    return E;
                case Direction.W:
                    return W;
                default:
                    throw new EnumValueException();
            }
        }

        public DungeonNode GetGridNeighbor(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return GridNeighborN;
                case Direction.S:
                    return GridNeighborS;
                case Direction.E:
                    return GridNeighborE;
                case Direction.W:
                    return GridNeighborW;
                case Direction.NW:
                    return GridNeighborNW;
                case Direction.NE:
                    return GridNeighborNE;
                case Direction.SW:
                    return GridNeighborSW;
                case Direction.SE:
                    return GridNeighborSE;
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Self and null are never neighbors, and only linked directions count, not grid adjacency.
        /// </summary>
        public bool IsNeighbor(DungeonNode other)
        {
            if (other == null || other == this)
                return false;
            return N == other || S == other || E == other || W == other;
        }

        /// <summary>
        /// Gives NULL for null or for any node that is not linked here.
        /// </summary>
        public Direction GetNeighborDirection(DungeonNode neighbor)
        {
            if (neighbor == null)
                return Direction.NULL;

            if (N == neighbor)
                return Direction.N;
            if (S == neighbor)
                return Direction.S;
            if (E == neighbor)
                return Direction.E;
            if (W == neighbor)
                return Direction.W;

            return Direction.NULL;
        }
        
        /// <summary>
        /// Tests whether this node may become a portal to destination, stopping at the first failed
        /// rule and putting its message in errorMsg; errorMsg is null only on success. The four
        /// flags add optional rules: cul-de-sac means exactly one link, and public means the node's
        /// dungeon IsPublic.
        /// </summary>
        public bool GetCanBePortalTo(DungeonNode destination, bool requireDestinationPublic, bool requirePortalPublic, bool requireDestinationCulDeSac, bool requirePortalCulDeSac, out string errorMsg)
        {
            if (destination == null)
            {
                errorMsg = "The destination node is null!";
                return false;
            }
            if (IsPortal)
            {
                errorMsg = "This is already an exit!\n(" + FullName + ")";
                return false;
            }
            if (IsPortalDestination)
            {
                errorMsg = "This is another exit's destination!\n(" + FullName + ")";
                return false;
            }
            if (destination.IsPortal)
            {
                errorMsg = "The destination is a portal!\n(" + destination.FullName + ")";
                return false;
            }
            if (destination.IsDisabled || !destination.HasExit)
            {
                errorMsg = "The destination is not a valid location!";
                return false;
            }
            if (IsDisabled || !HasExit)
            {
                errorMsg = "This is not a valid location!";
                return false;
            }
            if (requireDestinationCulDeSac && destination.NeighborCount != 1)
            {
                errorMsg = "Destination is not a cul-de-sac!\nRequires exactly 1 connecting path!\n(" + destination.FullName + ")";
                return false;
            }
            if (requirePortalCulDeSac && NeighborCount != 1)
            {
                errorMsg = "This is not a cul-de-sac!\nRequires exactly 1 connecting path!\n(" + FullName + ")";
                return false;
            }
            if (requireDestinationPublic && !destination.Dungeon.IsPublic)
            {
                errorMsg = "Destination dungeon is not public!";
                return false;
            }
            if (requirePortalPublic && !Dungeon.IsPublic)
            {
                errorMsg = "This dungeon is not public!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Adds to the caller's set instead of returning a new one, so visibility from several
        /// nodes can be merged; the HashSet drops repeats.
        /// </summary>
        public void GetVisibility(HashSet<DungeonNode> visibleNodes)
        {
            visibleNodes.Add(this);

            //Visible from self
            if (N != null)
            {
                visibleNodes.Add(N);

                // Two steps straight ahead is visible when linked; if the path ends at the
                // neighbor, a scenery cell beyond it is shown instead.
                if (N.N != null)
                    visibleNodes.Add(N.N);
                else if (IsSceneryNode(N.GridNeighborN))
                    visibleNodes.Add(N.GridNeighborN);

                // Links branching sideways off the neighbor are visible too.
                if (N.E != null)
                    visibleNodes.Add(N.E);
                if (N.W != null)
                    visibleNodes.Add(N.W);
            }
            else if (IsSceneryNode(GridNeighborN))
                visibleNodes.Add(GridNeighborN);

            if (S != null)
            {
                visibleNodes.Add(S);

                if (S.S != null)
                    visibleNodes.Add(S.S);
                else if (IsSceneryNode(S.GridNeighborS))
                    visibleNodes.Add(S.GridNeighborS);

                if (S.E != null)
                    visibleNodes.Add(S.E);
                if (S.W != null)
                    visibleNodes.Add(S.W);
            }
            else if (IsSceneryNode(GridNeighborS))
                visibleNodes.Add(GridNeighborS);

            if (E != null)
            {
                visibleNodes.Add(E);

                if (E.N != null)
                    visibleNodes.Add(E.N);
                if (E.S != null)
                    visibleNodes.Add(E.S);
                if (E.E != null)
                    visibleNodes.Add(E.E);
                else if (IsSceneryNode(E.GridNeighborE))
                    visibleNodes.Add(E.GridNeighborE);
            }
            else if (IsSceneryNode(GridNeighborE))
                visibleNodes.Add(GridNeighborE);

            if (W != null)
            {
                visibleNodes.Add(W);

                if (W.N != null)
                    visibleNodes.Add(W.N);
                if (W.S != null)
                    visibleNodes.Add(W.S);
                if (W.W != null)
                    visibleNodes.Add(W.W);
                else if (IsSceneryNode(W.GridNeighborW))
                    visibleNodes.Add(W.GridNeighborW);
            }
            else if (IsSceneryNode(GridNeighborW))
                visibleNodes.Add(GridNeighborW);

            // Diagonal cells are never linked, so only scenery is added from them.
            if (IsSceneryNode(GridNeighborNW))
                visibleNodes.Add(GridNeighborNW);
            if (IsSceneryNode(GridNeighborNE))
                visibleNodes.Add(GridNeighborNE);
            if (IsSceneryNode(GridNeighborSW))
                visibleNodes.Add(GridNeighborSW);
            if (IsSceneryNode(GridNeighborSE))
                visibleNodes.Add(GridNeighborSE);
        }

        /// <summary>
        /// Both axis gaps must be within distance, so a diagonal step counts as one; e.g. nodes at
        /// (0,0) and (2,2) are within 2.
        /// </summary>
        public bool IsWithinDistance(int distance, DungeonNode other)
        {
            return Math.Abs(X - other.X) <= distance && Math.Abs(Y - other.Y) <= distance;
        }

        /// <summary>
        /// Creates the command once and refills it only after a change has marked it stale; every
        /// call returns the same instance, so callers see later refills through it.
        /// </summary>
        public ISbNetCommand GetSetCommand()
        {
            if (_command == null)
                _command = new SetDungeonNodeCommand();
            if (!_refreshSetCommand)
                return _command;

            _refreshSetCommand = false;
            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// Propagation goes only one level: neighbors are called with false, so the chain never
        /// recurses.
        /// </summary>
        internal void OnConfigurationChanged(bool propagateToNeighbors)
        {
            if (propagateToNeighbors)
            {
                if (N != null)
                    N.OnConfigurationChanged(false);
                if (S != null)
                    S.OnConfigurationChanged(false);
                if (E != null)
                    E.OnConfigurationChanged(false);
                if (W != null)
                    W.OnConfigurationChanged(false);
            }

            _refreshSetCommand = true;
            _lastConfigurationChangedId++;
        }

        /// <summary>
        /// Direction matters: GetPathId(a, b) and GetPathId(b, a) differ.
        /// </summary>
        public int GetPathId(DungeonNode other)
        {
            return GetPathId(X, Y, other.X, other.Y);
        }

        public override string ToString()
        {
            return Dungeon.Name + " [" + (X + 1) + " / " + (Y + 1) + "]";
        }

        /// <summary>
        /// Returns this node so calls can be chained.
        /// </summary>
        public DungeonNode SetAsGuildHall(MapType map)
        {
            Map = map;
            Weather = MapWeather.Normal;
            Name = map.GetName();
            return this;
        }

        /// <summary>
        /// Packs four bytes into one int, with x1 lowest and y2 highest; e.g. (2, 3, 4, 5) gives 2
        /// + 768 + 262144 + 83886080 = 84148994. A y2 of 128 or more sets the sign bit and gives a
        /// negative id.
        /// </summary>
        public static int GetPathId(byte x1, byte y1, byte x2, byte y2)
        {
            return x1 | (y1 << 8) | (x2 << 16) | (y2 << 24);
        }

        private static bool IsSceneryNode(DungeonNode node)
        {
            return node != null && node.IsScenery;
        }
    }
}
