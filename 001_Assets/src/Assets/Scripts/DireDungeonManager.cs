/*
 * Drives the client view of the dungeon the player's squads are in: each update frame it picks a
 * selected squad, builds or refreshes one display per explored node, and keeps one controller per
 * visible squad. OnManagerUpdate calls TryUpdateDungeon in Dungeon mode, and that runs
 * UpdateSelectedSquad, then UpdateDungeonMap, then UpdateDungeonSquads, so the map and squads
 * always see the selection settled for that frame. In any other mode Cleanup destroys every
 * spawned object and clears the selection. The map refresh is throttled by comparing the selected
 * squad, node, move target and action with a snapshot from the last refresh. Guard, "is moving"
 * and "can move" markers come from reusable icon pools that are filled in order and then trimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton manager; the selection fields are static, so the static accessors such as
/// SelectedSquad and TrySelectSquad work without going through Instance.
/// </summary>
public class DireDungeonManager : SbManager<DireDungeonManager>
{
    /// <summary>
    /// One pathfinder shared by all instances, used only to rebuild the selected squad's display
    /// path when its start or end changes.
    /// </summary>
    private readonly static DungeonPathfinder _pathfinder = new DungeonPathfinder();
    /// <summary>
    /// Guard marker pools are indexed from zero on each refresh; entries past the last index used
    /// are disabled, not destroyed.
    /// </summary>
    private List<GameObject> _iconGuardAllyPool;
    private List<GameObject> _iconGuardEnemyPool;
    /// <summary>
    /// One pool per Direction, indexed by the enum's integer value; a slot stays null until that
    /// direction first needs an icon.
    /// </summary>
    private List<GameObject>[] _iconIsMovingPools;
    /// <summary>
    /// The four "can move" icons are single objects, created lazily by GetCanMoveIcon and shared by
    /// all nodes, since they are only shown around the selected squad's node.
    /// </summary>
    private GameObject _iconCanMoveN;
    private GameObject _iconCanMoveS;
    private GameObject _iconCanMoveE;
    private GameObject _iconCanMoveW;
    /// <summary>
    /// Spawned tiles, relics, portals and fog objects start at these heights rather than at the
    /// node's own height.
    /// </summary>
    public const float TILE_HIDDEN_Y_OFFSET = -3f; // Candidate for Configuration
    public const float RELIC_HIDDEN_Y_OFFSET = -3f; // Candidate for Configuration
    public const float PORTAL_HIDDEN_Y_OFFSET = -3f; // Candidate for Configuration
    public const float FOG_OF_WAR_HIDDEN_Y_OFFSET = -2f; // Candidate for Configuration
    private const float CAN_MOVE_ICON_Y_OFFSET = 0.12f;
    private const float GUARD_ICON_Y_OFFSET = 0.1f;
    /// <summary>
    /// Size of the is-moving pool array; every Direction cast to int must be below this or
    /// GetIsMovingIconPool throws.
    /// </summary>
    private const int DIRECTION_POOL_COUNT = 10;
    /// <summary>
    /// Set by TryAction so that the next TryRefreshMap runs even if the snapshot of selection,
    /// node, target and action has not changed.
    /// </summary>
    private static bool _forceMapRefresh;
    /// <summary>
    /// Created lazily in UpdateDungeonMap and set to null by TryDestroyNodes; explored nodes gain
    /// an entry and keep it even after their objects are destroyed.
    /// </summary>
    private Dictionary<DungeonNode, DungeonNodeDisplay> _displayByNode;
    /// <summary>
    /// Time and node of the previous grid click, used to detect a second click on the same node
    /// within one second.
    /// </summary>
    private float _lastGridSelectTime;
    private DungeonNode _lastGridSelectNode;
    /// <summary>
    /// Maps each squad seen in the dungeon to its spawned controller; entries are removed once the
    /// squad is marked deleted.
    /// </summary>
    private Dictionary<PitSquad, DungeonSquadController> _squadControllers;
    /// <summary>
    /// Used to detect a dungeon change, which makes every squad controller refresh with reset set
    /// to true.
    /// </summary>
    private PitDungeon _lastUpdateDungeon;
    /// <summary>
    /// The squad that drives highlights and single-click moves. _desiredSquad holds a selection
    /// requested for another dungeon until the client reaches that dungeon.
    /// </summary>
    private static PitSquad _selectedSquad;
    private static PitSquad _desiredSquad;
    /// <summary>
    /// Snapshot of the last refreshed selection; TryRefreshMap skips work while all of these still
    /// match the current values.
    /// </summary>
    private PitSquad _lastSelectedSquad;
    private DungeonNode _lastSelectedNode;
    private DungeonNode _lastMoveToNode;
    private SquadAction _lastSelectedAction;

    public DireDungeonManager()
    {
    }

    #region Pools

    /// <summary>
    /// Unity objects that were destroyed elsewhere compare equal to null, so RemoveAll removes them
    /// and later index-based reuse never touches a dead object. Called at the start of each real
    /// map refresh.
    /// </summary>
    private void PrepareIconPools()
    {
        if (_iconGuardAllyPool == null)
        {
            _iconGuardAllyPool = new List<GameObject>();
        }
        else
        {
            _iconGuardAllyPool.RemoveAll(o => o == null);
        }
        if (_iconGuardEnemyPool == null)
        {
            _iconGuardEnemyPool = new List<GameObject>();
        }
        else
        {
            _iconGuardEnemyPool.RemoveAll(o => o == null);
        }
        if (_iconIsMovingPools != null)
        {
            foreach (var pool in _iconIsMovingPools)
            {
                if (pool != null) pool.RemoveAll(o => o == null);
            }
        }
        else
        {
            // Only the outer array is created here; each direction's list is made on demand by
            // GetIsMovingIconPool.
            _iconIsMovingPools = new List<GameObject>[DIRECTION_POOL_COUNT];
        }
    }

    #endregion

    /// <summary>
    /// Places the shared "can move" icon for one direction at the path edge of the given node, or
    /// hides it when the path status is anything other than an open, unblocked path.
    /// </summary>
    private void SetCanMoveIcons(DireDungeonPrefabManager prefabs, DungeonNode node, DungeonNodePathStatus status, Direction dir)
    {
        var icon = GetCanMoveIcon(prefabs, dir);
        if (status == DungeonNodePathStatus.Open && !status.IsBlocked())
        {
            // Enable is called with false, and the position is then set directly to the path point
            // for this node and direction.
            icon.Enable(false);
            icon.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, CAN_MOVE_ICON_Y_OFFSET, dir);
        }
        else
        {
            icon.Disable();
        }
    }

    /// <summary>
    /// Hides all four "can move" icons; any icon not yet created is skipped. Used when a display
    /// path is shown or when no node is selected.
    /// </summary>
    private void DisableCanMoveIcons()
    {
        if (_iconCanMoveN != null && _iconCanMoveN.activeSelf) _iconCanMoveN.SetActive(false);
        if (_iconCanMoveS != null && _iconCanMoveS.activeSelf) _iconCanMoveS.SetActive(false);
        if (_iconCanMoveE != null && _iconCanMoveE.activeSelf) _iconCanMoveE.SetActive(false);
        if (_iconCanMoveW != null && _iconCanMoveW.activeSelf) _iconCanMoveW.SetActive(false);
    }

    /// <summary>
    /// Returns the single icon for a direction, instantiating it from its prefab on first use. Any
    /// direction other than N, S, E or W yields null.
    /// </summary>
    private GameObject GetCanMoveIcon(DireDungeonPrefabManager prefabs, Direction dir)
    {
        switch (dir)
        {
            case Direction.N:
                if (_iconCanMoveN == null) _iconCanMoveN = Instantiate(prefabs.IconCanMoveNPrefab);
                return _iconCanMoveN;
            case Direction.S:
                if (_iconCanMoveS == null) _iconCanMoveS = Instantiate(prefabs.IconCanMoveSPrefab);
                return _iconCanMoveS;
            case Direction.E:
                if (_iconCanMoveE == null) _iconCanMoveE = Instantiate(prefabs.IconCanMoveEPrefab);
                return _iconCanMoveE;
            case Direction.W:
                if (_iconCanMoveW == null) _iconCanMoveW = Instantiate(prefabs.IconCanMoveWPrefab);
                return _iconCanMoveW;
            default:
                return null;
        }
    }

    /// <summary>
    /// Disables the unused tail of each direction pool; each index is the number of icons used in
    /// this refresh for that direction.
    /// </summary>
    private void HideIsMovingIcons(int indexN, int indexS, int indexE, int indexW)
    {
        HideIsMovingIcons(Direction.N, indexN);
        HideIsMovingIcons(Direction.S, indexS);
        HideIsMovingIcons(Direction.E, indexE);
        HideIsMovingIcons(Direction.W, indexW);
    }

    /// <summary>
    /// Disables every icon from index to the end. For example, with five pooled north icons and an
    /// index of 2, icons 2, 3 and 4 are disabled. A direction with no pool yet is skipped.
    /// </summary>
    private void HideIsMovingIcons(Direction dir, int index)
    {
        var pool = _iconIsMovingPools[(int) dir];
        if (pool != null)
        {
            for (; index < pool.Count; index++)
            {
                pool[index].Disable();
            }
        }
    }

    /// <summary>
    /// Reuses pool slot index for this direction and grows the pool with new instances until that
    /// slot exists, so indices handed out in order 0, 1, 2 only ever add one icon at a time.
    /// </summary>
    private void EnableIsMovingIcon(DireDungeonPrefabManager prefabs, DungeonNode node, int index, Direction dir)
    {
        var pool = GetIsMovingIconPool(dir);
        while (index >= pool.Count)
        {
            var iconPrefab = prefabs.GetIsMovingIcon(dir);
            pool.Add(Instantiate(iconPrefab));
        }
        var icon = pool[index];
        if (!icon.activeSelf)
            icon.SetActive(true);
        icon.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, DungeonMath.GetIsMovingIconYOffset(dir), dir);
    }

    /// <summary>
    /// Creates and stores the list for this direction on first request; the outer array must
    /// already exist, which PrepareIconPools ensures before any refresh uses it.
    /// </summary>
    private List<GameObject> GetIsMovingIconPool(Direction dir)
    {
        var result = _iconIsMovingPools[(int) dir];
        if (result != null) return result;
        result = new List<GameObject>();
        _iconIsMovingPools[(int) dir] = result;
        return result;
    }

    /// <summary>
    /// Handles a click on a scene object. A node collider issues move orders; a relic shows its
    /// inspect view. Returns false when nothing was selected, no map exists or the object belongs
    /// to neither. Tiles are found by a linear search over all displays.
    /// </summary>
    public bool OnDungeonGridSelected(GameObject obj, PointerEventData.InputButton eButton)
    {
        if (_displayByNode == null || _selectedSquad == null || obj == null) return false;
        var tile = _displayByNode.Values.FirstOrDefault(o => o.Collider == obj);
        if (tile != null)
        {
            var node = tile.Node;
            // A double click is a second click on the same node less than one second after the
            // first. For example, clicks at 10.2s and 10.9s on one node count; a click at 11.5s
            // does not.
            var isDouble = Time.time - _lastGridSelectTime < 1f && _lastGridSelectNode == node;
            _lastGridSelectTime = Time.time;
            _lastGridSelectNode = node;
            // A double click or any non-left button sends every eligible squad of the player in
            // this dungeon to the node, while a single left click moves only the selected squad.
            if (isDouble || eButton != PointerEventData.InputButton.Left)
            {
                var dungeon = node.Dungeon;
                var me = ClientManager.MyPlayer;
                foreach (var squad in me.MySquads)
                {
                    if (squad.MyDungeon != dungeon) continue;
                    var state = squad.State;
                    // Squads that are fighting or guarding are skipped, as are squads already
                    // heading to this node, so no duplicate orders are sent.
                    if (state.IsFighting || state.IsGuarding) continue;
                    if (state.MoveTarget == node) continue;
                    if (state.FollowTarget != null) continue; // Squads that are following a target are left alone.
                    DoSquadMove(squad, node);
                }
            }
            else
            {
                DoSquadMove(_selectedSquad, node);
            }
            return true;
        }
        tile = _displayByNode.Values.FirstOrDefault(o => o.Relic == obj);
        if (tile == null) return false;
        UiManager.Inspect(tile.Node.Relic);
        return true;
    }

    /// <summary>
    /// Ensures the display map exists, runs the throttled rebuild, then calls UpdateLerps on every
    /// display every frame, whether or not the rebuild ran.
    /// </summary>
    private void UpdateDungeonMap(DireDungeonPrefabManager prefabs, PitPlayer myPlayer, PitDungeon dungeon)
    {
        if (_displayByNode == null)
        {
            _displayByNode = new Dictionary<DungeonNode, DungeonNodeDisplay>();
        }
        TryRefreshMap(prefabs, myPlayer, dungeon);
        foreach (var display in _displayByNode.Values)
        {
            display.UpdateLerps(dungeon);
        }
    }

    /// <summary>
    /// Rebuilds node status, visibility, tiles, overlays and icons for the dungeon. It runs when
    /// forced, on every 20th frame, or when the selected squad, its node, its move target or its
    /// action changed since the last run. For example, on frame 40 with nothing changed it still
    /// runs, since 40 % 20 is 0.
    /// </summary>
    private void TryRefreshMap(DireDungeonPrefabManager prefabs, PitPlayer myPlayer, PitDungeon dungeon)
    {
        // If nothing has changed, exit early
        var node = _selectedSquad != null ? _selectedSquad.Node : null;
        var moveToNode = _selectedSquad != null ? _selectedSquad.State.MoveTarget : null;
        // With no selected squad the action compares as the enum default, so a null selection is
        // still compared consistently with the snapshot.
        var action = _selectedSquad != null ? _selectedSquad.State.Action : default(SquadAction);
        if (!_forceMapRefresh &&
            Time.frameCount % 20 != 0 &&
            action == _lastSelectedAction &&
            _lastSelectedSquad == _selectedSquad &&
            _lastSelectedNode == node &&
            _lastMoveToNode == moveToNode)
            return;
        // The snapshot is stored before the rebuild, so the next frame compares against this
        // refresh's inputs.
        _forceMapRefresh = false;
        _lastSelectedAction = action;
        _lastSelectedSquad = _selectedSquad;
        _lastSelectedNode = node;
        _lastMoveToNode = moveToNode;
        PrepareIconPools();
        // Clear status data
        var myGuild = myPlayer.Guild;
        foreach (var curNode in dungeon.Nodes)
        {
            // Moving flags are cleared on every node first because the path walk below only sets
            // flags; without the clear, old path arrows would stay.
            curNode.Client.ClearIsMySquadMoving();
            curNode.Client.RefreshDisplayStatus(myGuild);
        }
        // Visibility Calculations
        var visibleNodes = new HashSet<DungeonNode>();
        // The visible set is the union of the visibility of every node holding a friendly squad;
        // it only decides fog, below.
        foreach (var squad in dungeon.Squads.Values)
        {
            if (squad.Node != null && squad.IsFriend(myPlayer))
            {
                squad.Node.GetVisibility(visibleNodes);
            }
        }
        // Selected squad path highlights
        var selectedClientComponent = _selectedSquad != null ? _selectedSquad.Client : null;
        if (selectedClientComponent != null)
        {
            // No path is shown when the squad has no node, no target, or is already at its target.
            if (node == null || moveToNode == null || moveToNode == node)
            {
                selectedClientComponent.DisplayPath = null;
                selectedClientComponent.DisplayPathStart = null;
                selectedClientComponent.DisplayPathEnd = null;
            }
            else if (selectedClientComponent.DisplayPathStart != node || selectedClientComponent.DisplayPathEnd != moveToNode)
            {
                selectedClientComponent.DisplayPathStart = node;
                selectedClientComponent.DisplayPathEnd = moveToNode;
                selectedClientComponent.DisplayPath = _pathfinder.GetPath(node, moveToNode).ToArray();
            }
        }
        var hasDisplayPath = selectedClientComponent != null && selectedClientComponent.DisplayPath != null && selectedClientComponent.DisplayPath.Length > 0;
        if (node != null && hasDisplayPath)
        {
            // Walks the path from the squad's node, marking on each step the direction from the
            // current node to the next. For a path A to B to C, A gets the direction toward B and
            // B the direction toward C. Steps with no neighbour direction are skipped.
            var curNode = node;
            foreach (var neighbor in selectedClientComponent.DisplayPath)
            {
                var dir = curNode.GetNeighborDirection(neighbor);
                if (dir != Direction.NULL) curNode.Client.SetMySquadIsMoving(dir);
                curNode = neighbor;
            }
        }
        // Accumulated by pools
        var indexAlly = 0;
        var indexEnemy = 0;
        var indexMovingN = 0;
        var indexMovingS = 0;
        var indexMovingE = 0;
        var indexMovingW = 0;
        foreach (var curNode in dungeon.Nodes)
        {
            // Unexplored nodes lose any objects they had, but their display entry stays so it can
            // be rebuilt if the node is explored later.
            if (curNode.Client.Status == DungeonNodeStatus.Unexplored)
            {
                DungeonNodeDisplay curDisplay;
                if (_displayByNode.TryGetValue(curNode, out curDisplay))
                {
                    curDisplay.DestroyAll();
                }
                continue;
            }
            DungeonNodeDisplay display;
            if (!_displayByNode.TryGetValue(curNode, out display))
            {
                display = new DungeonNodeDisplay(curNode);
                _displayByNode[curNode] = display;
            }
            // A node with no builder from the prefab manager gets all its objects destroyed and no
            // overlays or icons.
            var builder = prefabs.GetNodeBuilder(curNode);
            if (builder == null)
            {
                display.DestroyAll();
                continue;
            }
            // The tile is rebuilt when the builder changed, the tile is missing, or the node's
            // configuration id differs from the one recorded on the last build.
            if (builder != display.Builder || display.Tile == null || display.LastConfigId != curNode.LastConfigurationChangedId)
            {
                display.LastConfigId = curNode.LastConfigurationChangedId;
                if (display.Tile != null) Destroy(display.Tile);
                // A collider is created once per display and only for non-scenery nodes; an
                // existing collider is toggled by the scenery flag, so scenery nodes cannot be
                // clicked.
                if (display.Collider == null)
                {
                    if (!curNode.IsScenery)
                    {
                        // Dynamically create collider
                        var newCollider = Instantiate(prefabs.NodeColliderPrefab);
                        newCollider.name = "Collider " + curNode.FullName;
                        newCollider.layer = UiManager.LAYER_ID_DungeonNodes;
                        newCollider.transform.position = display.Position;
                        display.Collider = newCollider;
                    }
                }
                else
                {
                    display.Collider.SetActive(!curNode.IsScenery);
                }
                var newTile = builder.Create(curNode);
                var pos = display.Position;
                pos.y = TILE_HIDDEN_Y_OFFSET;
                newTile.transform.position = pos;
                display.Tile = newTile;
                display.Builder = builder;
            }
            // The protection highlight is parented to the tile. Being created only when missing,
            // it is not recreated when the tile alone is rebuilt.
            if (curNode.IsProtected)
            {
                if (display.ProtectedHighlight == null)
                {
                    display.ProtectedHighlight = Instantiate(prefabs.NodeProtectedHighlightPrefab);
                    display.ProtectedHighlight.gameObject.transform.SetParent(display.Tile.transform, false);
                }
                display.ProtectedHighlight.SetForProtection(curNode);
            }
            else if (display.ProtectedHighlight != null)
            {
                Destroy(display.ProtectedHighlight.gameObject);
            }
            // The portal object is replaced only when the prefab chosen for this node differs from
            // the one used before or the portal is gone.
            var portalPrefab = prefabs.GetPortal(curNode);
            display.IsPortalVisible = portalPrefab != null;
            if (display.IsPortalVisible)
            {
                if (display.PortalPrefab != portalPrefab || display.Portal == null)
                {
                    if (display.Portal != null) Destroy(display.Portal);
                    var portal = Instantiate(portalPrefab);
                    portal.name = "Portal " + curNode.FullName;
                    var pos = display.Position;
                    pos.y = PORTAL_HIDDEN_Y_OFFSET;
                    portal.transform.position = pos;
                    display.Portal = portal;
                    display.PortalPrefab = portalPrefab;
                }
            }
            // The relic object is created the first time a relic is present; afterwards only the
            // IsRelicVisible flag follows the node.
            display.IsRelicVisible = curNode.Relic != null;
            if (display.IsRelicVisible && display.Relic == null)
            {
                var relic = Instantiate(prefabs.RelicPrefab);
                relic.layer = UiManager.LAYER_ID_DungeonNodes;
                relic.name = "Relic " + curNode.FullName;
                var pos = display.Position;
                pos.y = RELIC_HIDDEN_Y_OFFSET;
                relic.transform.position = pos;
                display.Relic = relic;
            }
            // Fog is never shown on encountered, scenery or disabled nodes. Elsewhere it shows
            // only when the node holds no squads and no friendly squad can see it.
            if (curNode.Client.Status == DungeonNodeStatus.Encountered || curNode.IsScenery || curNode.IsDisabled)
            {
                display.IsFogOfWarVisible = false;
            }
            else
            {
                display.IsFogOfWarVisible = curNode.Squads.Count <= 0 && !visibleNodes.Contains(curNode);
            }
            if (display.IsFogOfWarVisible && display.FogOfWar == null)
            {
                var fow = Instantiate(prefabs.FogOfWarPrefab);
                fow.name = "FogOfWar " + curNode.FullName;
                var pos = display.Position;
                pos.y = FOG_OF_WAR_HIDDEN_Y_OFFSET;
                fow.transform.position = pos;
                display.FogOfWar = fow;
            }
            var nodeClient = curNode.Client;
            GameObject icon;
            // Guard markers are placed only for each node's south and east paths, drawing from the
            // ally or enemy pool by the path's guard status and advancing that pool's counter.
            switch (nodeClient.PathStatusSouth)
            {
                case DungeonNodePathStatus.AllyGuard:
                    icon = GetPooledObject(prefabs.IconGuardAllyPrefab, _iconGuardAllyPool, indexAlly++);
                    icon.transform.position = DungeonMath.GetPathPosition(curNode.X, curNode.Y, GUARD_ICON_Y_OFFSET, Direction.S);
                    break;
                case DungeonNodePathStatus.EnemyGuard:
                    icon = GetPooledObject(prefabs.IconGuardEnemyPrefab, _iconGuardEnemyPool, indexEnemy++);
                    icon.transform.position = DungeonMath.GetPathPosition(curNode.X, curNode.Y, GUARD_ICON_Y_OFFSET, Direction.S);
                    break;
            }
            switch (nodeClient.PathStatusEast)
            {
                case DungeonNodePathStatus.AllyGuard:
                    icon = GetPooledObject(prefabs.IconGuardAllyPrefab, _iconGuardAllyPool, indexAlly++);
                    icon.transform.position = DungeonMath.GetPathPosition(curNode.X, curNode.Y, GUARD_ICON_Y_OFFSET, Direction.E);
                    break;
                case DungeonNodePathStatus.EnemyGuard:
                    icon = GetPooledObject(prefabs.IconGuardEnemyPrefab, _iconGuardEnemyPool, indexEnemy++);
                    icon.transform.position = DungeonMath.GetPathPosition(curNode.X, curNode.Y, GUARD_ICON_Y_OFFSET, Direction.E);
                    break;
            }
            // Moving arrows are drawn only while the selected squad has a display path, using the
            // flags set by the path walk above. Each arrow takes the next slot of its direction's
            // pool.
            if (hasDisplayPath)
            {
                if (nodeClient.IsMySquadMovingNorth)
                {
                    EnableIsMovingIcon(prefabs, curNode, indexMovingN, Direction.N);
                    indexMovingN++;
                }
                if (nodeClient.IsMySquadMovingSouth)
                {
                    EnableIsMovingIcon(prefabs, curNode, indexMovingS, Direction.S);
                    indexMovingS++;
                }
                if (nodeClient.IsMySquadMovingEast)
                {
                    EnableIsMovingIcon(prefabs, curNode, indexMovingE, Direction.E);
                    indexMovingE++;
                }
                if (nodeClient.IsMySquadMovingWest)
                {
                    EnableIsMovingIcon(prefabs, curNode, indexMovingW, Direction.W);
                    indexMovingW++;
                }
            }
        }
        // The four "can move" icons around the squad's node appear only when a node is selected
        // and no path is being shown.
        if (!hasDisplayPath && node != null)
        {
            var nodeClient = node.Client;
            SetCanMoveIcons(prefabs, node, nodeClient.PathStatusNorth, Direction.N);
            SetCanMoveIcons(prefabs, node, nodeClient.PathStatusSouth, Direction.S);
            SetCanMoveIcons(prefabs, node, nodeClient.PathStatusEast, Direction.E);
            SetCanMoveIcons(prefabs, node, nodeClient.PathStatusWest, Direction.W);
        }
        else
        {
            DisableCanMoveIcons();
        }
        // Everything past the counts reached in this pass is disabled. For example, if two ally
        // guard icons were used and the pool holds five, slots 2 to 4 are hidden.
        HideIsMovingIcons(indexMovingN, indexMovingS, indexMovingE, indexMovingW);
        for (; indexAlly < _iconGuardAllyPool.Count; indexAlly++)
        {
            _iconGuardAllyPool[indexAlly].Disable();
        }
        for (; indexEnemy < _iconGuardEnemyPool.Count; indexEnemy++)
        {
            _iconGuardEnemyPool[indexEnemy].Disable();
        }
    }

    /// <summary>
    /// Returns null when there is no manager or map. With activeOnly set, only displays whose tile
    /// exists and is active are returned, filtered lazily on enumeration.
    /// </summary>
    public static IEnumerable<DungeonNodeDisplay> GetAllNodeDisplays(bool activeOnly)
    {
        if (Instance == null || Instance._displayByNode == null) return null;
        if (activeOnly) return Instance._displayByNode.Values.Where(o => o.Tile != null && o.Tile.activeSelf);
        return Instance._displayByNode.Values;
    }

    /// <summary>
    /// Shows the inspect view for the squad whose controller collider was clicked. Returns false
    /// when there are no controllers, no match, or the controller has no squad.
    /// </summary>
    public bool OnDungeonSquadSelected(GameObject obj)
    {
        if (_squadControllers == null || obj == null) return false;
        var squad = _squadControllers.Values.FirstOrDefault(o => o.Collider == obj);
        if (squad == null || squad.Squad == null) return false;
        UiManager.Inspect(squad.Squad);
        return true;
    }

    /// <summary>
    /// Refreshes a controller for every named, non-deleted squad on any node of the dungeon. It
    /// does nothing until a squad is selected, because each refresh needs the selection.
    /// </summary>
    private void UpdateDungeonSquads(PitPlayer myPlayer, PitDungeon dungeon)
    {
        if (_selectedSquad == null) return;
        if (_squadControllers == null)
        {
            _squadControllers = new Dictionary<PitSquad, DungeonSquadController>();
        }
        // A change of dungeon since the last call makes every refresh in this pass run with reset
        // set to true.
        var reset = _lastUpdateDungeon != dungeon;
        _lastUpdateDungeon = dungeon;
        foreach (var node in dungeon.Nodes)
        {
            foreach (var squad in node.Squads.Values)
            {
                if (string.IsNullOrEmpty(squad.Name) || squad.IsDeleted) continue;
                var display = GetSquadController(squad);
                display.Refresh(myPlayer, _selectedSquad, reset);
            }
        }
        // Deleted squads are collected into an array first so their entries can be removed from
        // the dictionary without changing it during enumeration.
        var destroy = _squadControllers.Values.Where(o => o.Squad.IsDeleted).ToArray();
        foreach (var display in destroy)
        {
            var squad = display.Squad;
            _squadControllers.Remove(squad);
            display.DestroyAll();
        }
        // Controllers whose LastActiveFrame is not this frame are disabled if their squad is gone,
        // unnamed, deleted or in another dungeon; otherwise they are refreshed as not visible.
        var frame = Time.frameCount;
        foreach (var display in _squadControllers.Values)
        {
            if (display.LastActiveFrame == frame) continue;
            var squad = display.Squad;
            if (squad == null || string.IsNullOrEmpty(squad.Name) || squad.IsDeleted || squad.MyDungeon != dungeon)
            {
                display.Disable();
                continue;
            }
            display.RefreshAsNotVisible(reset);
        }
    }

    /// <summary>
    /// Returns the existing controller for a squad or spawns one from the prefab chosen for that
    /// squad, puts it and its children on the character layer, binds the squad and stores it. A
    /// stored entry that is null is replaced.
    /// </summary>
    private DungeonSquadController GetSquadController(PitSquad squad)
    {
        DungeonSquadController result;
        if (_squadControllers.TryGetValue(squad, out result) && result != null) return result;
        var prefab = DireDungeonPrefabManager.Instance.Squads.Get(squad);
        result = Instantiate(prefab);
        result.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);
        result.SetSquad(squad);
        _squadControllers[squad] = result;
        return result;
    }

    /// <summary>
    /// Returns null when there is no manager, no controllers or no selection, or when the selected
    /// squad has no controller yet.
    /// </summary>
    public static DungeonSquadController GetSelectedSquadController()
    {
        if (Instance == null || Instance._squadControllers == null || _selectedSquad == null) return null;
        DungeonSquadController result;
        Instance._squadControllers.TryGetValue(_selectedSquad, out result);
        return result;
    }

    public static IEnumerable<DungeonSquadController> GetAllSquadControllers()
    {
        if (Instance == null || Instance._squadControllers == null) return null;
        return Instance._squadControllers.Values;
    }

    public static PitDungeon SelectedDungeon
    {
        get { return _selectedSquad == null ? null : _selectedSquad.MyDungeon; }
    }

    public static PitSquad SelectedSquad
    {
        get { return _selectedSquad; }
    }

    public static DungeonNode SelectedNode
    {
        get { return _selectedSquad == null ? null : _selectedSquad.Node; }
    }

    #region New selection logic

    /// <summary>
    /// Settles the selection for the current dungeon. Deleted squads are dropped first. A selection
    /// from another dungeon is kept as the desired squad and cleared. A desired squad in this
    /// dungeon is selected next; failing that, the player's first squad here. If none exists, the
    /// player's first squad anywhere is used. A null dungeon leaves everything unchanged.
    /// </summary>
    private static void UpdateSelectedSquad(IPitClient client, PitDungeon dungeon)
    {
        if (dungeon == null) return;
        // Clean up
        if (_selectedSquad != null && _selectedSquad.IsDeleted) _selectedSquad = null;
        if (_desiredSquad != null && _desiredSquad.IsDeleted) _desiredSquad = null;
        // Avoid left over rogue squads from other dungeons
        if (_selectedSquad != null && _selectedSquad.MyDungeon != dungeon)
        {
            // An existing desired squad is not overwritten, so an explicit request made through
            // TrySelectSquad wins over the squad being displaced.
            if (_desiredSquad == null) _desiredSquad = _selectedSquad;
            _selectedSquad = null;
        }
        // Get Some Squad from the current dungeon
        var me = client.MyPlayer;
        if (_selectedSquad == null)
        {
            if (_desiredSquad == null || _desiredSquad.MyDungeon != dungeon)
            {
                _selectedSquad = me.MySquads.FirstOrDefault(o => o.MyDungeon == dungeon);
            }
            else
            {
                _selectedSquad = _desiredSquad;
            }
        }
        if (_selectedSquad == null) // Fall back to a squad in some other dungeon
        {
            _selectedSquad = me.MySquads.FirstOrDefault();
        }
    }

    /// <summary>
    /// Selects a squad directly when it is in the client's current dungeon. Otherwise it records
    /// the squad as desired and asks the client to select it; UpdateSelectedSquad adopts it once
    /// the client's dungeon matches. A null squad or the current selection does nothing beyond
    /// hiding panels.
    /// </summary>
    public static void TrySelectSquad(PitSquad squad, bool hideAllPanels)
    {
        if (hideAllPanels) PanelManager.HideNonCriticalPanels();
        if (squad == null || squad == _selectedSquad) return;
        // If not at the target dungeon yet, move to it...
        var client = ClientManager.Client;
        var dungeon = squad.MyDungeon;
        var currentDungeon = client.MyDungeon;
        if (currentDungeon == null || currentDungeon != dungeon)
        {
            _desiredSquad = squad;
            client.DoSquadSelect(squad);
        }
        else
        {
            _desiredSquad = null;
            _selectedSquad = squad;
        }
    }
    
    #endregion

    /// <summary>
    /// Sends a move order to the target node, passing the squad's current MoveRelic state along. A
    /// null squad is ignored.
    /// </summary>
    public static void DoSquadMove(PitSquad mySquad, DungeonNode target)
    {
        if (mySquad == null) return;
        var squadState = mySquad.State;
        var manager = ClientManager.Client;
        manager.DoSquadMove(mySquad, target, squadState.MoveRelic);
    }

    /// <summary>
    /// Moves to the neighbour in the given direction of the squad's current node.
    /// </summary>
    public static void DoSquadMove(PitSquad mySquad, Direction dir)
    {
        var target = mySquad.Node.GetNeighbor(dir);
        DoSquadMove(mySquad, target);
    }

    public static void DoSquadAttack(PitSquad mySquad, PitSquad enemy)
    {
        TryAction(mySquad, SquadAction.Attacking, enemy);
    }

    public static void DoSquadSearch(PitSquad mySquad)
    {
        TryAction(mySquad, SquadAction.Searching);
    }

    public static void DoSquadExit(PitSquad mySquad)
    {
        TryAction(mySquad, SquadAction.ExitWorldMap);
    }

    public static void DoSquadGuard(PitSquad mySquad)
    {
        TryAction(mySquad, SquadAction.StartingGuard);
    }

    public static void DoSquadCancelActions(PitSquad mySquad)
    {
        if (mySquad == null) return;
        var manager = ClientManager.Client;
        manager.DoSquadCancelAction(mySquad);
    }

    /// <summary>
    /// Cancels the squad's current action first when it can be cancelled, then sends the requested
    /// one. Setting _forceMapRefresh makes the next map pass rebuild at once. Only Attacking,
    /// Searching, ExitWorldMap and StartingGuard are handled; any other action throws
    /// EnumValueException after the cancel has been sent.
    /// </summary>
    private static void TryAction(PitSquad squad, SquadAction action, object state = null)
    {
        if (squad == null) return;
        Debug.Log("DireDungeonManager.Squad.TryAction " + squad.Name + " " + action);
        _forceMapRefresh = true;
        var manager = ClientManager.Client;
        if (squad.State.CanCancelAction) manager.DoSquadCancelAction(squad);
        switch (action)
        {
            case SquadAction.Attacking:
                // For attacks the extra state must be the enemy squad; any other object is passed
                // on as null.
                manager.DoSquadAttack(squad, state as PitSquad);
                break;
            case SquadAction.Searching:
                manager.DoSquadSearch(squad);
                break;
            case SquadAction.ExitWorldMap:
                manager.DoSquadExit(squad);
                break;
            case SquadAction.StartingGuard:
                manager.DoSquadGuard(squad);
                break;
            default:
                throw new EnumValueException();
        }
    }

    protected override void OnManagerAwake()
    {
    }

    /// <summary>
    /// Copies the configured squad positions into DungeonMath.SquadPositions at start. Array.Copy
    /// throws if the source holds more positions than the destination can take.
    /// </summary>
    protected override void OnManagerStart()
    {
        var prefabs = DireDungeonPrefabManager.Instance;
        var positions = prefabs.SquadPositions.GetPositions();
        Array.Copy(positions, 0, DungeonMath.SquadPositions, 0, positions.Length);
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        // While a load is pending neither the update nor the cleanup runs, so existing objects are
        // left in place.
        if (UiManager.IsLoadPending) return; // Abort while game host is switching
        switch (UiManager.Mode)
        {
            case ClientGameMode.Dungeon:
                TryUpdateDungeon();
                break;
            default:
                Cleanup();
                break;
        }
    }

    /// <summary>
    /// Runs on every frame outside Dungeon mode. Each destroy step nulls its collection, so calls
    /// after the first find nothing to do. _desiredSquad is not cleared here.
    /// </summary>
    private void Cleanup()
    {
        _selectedSquad = null;
        _lastSelectedSquad = null;
        _lastSelectedNode = null;
        _lastMoveToNode = null;
        _lastUpdateDungeon = null;
        TryDestroyNodes();
        TryDestroyIcons();
        TryDestroySquads();
    }

    private void TryUpdateDungeon()
    {
        var client = ClientManager.Client;
        var dungeon = client.MyDungeon;
        var myPlayer = client.MyPlayer;
        var prefabs = DireDungeonPrefabManager.Instance;
        UpdateSelectedSquad(client, dungeon);
        UpdateDungeonMap(prefabs, myPlayer, dungeon);
        UpdateDungeonSquads(myPlayer, dungeon);
    }

    /// <summary>
    /// Destroys every pooled guard and moving icon and drops the pools; PrepareIconPools recreates
    /// empty ones on the next refresh.
    /// </summary>
    private void TryDestroyIcons()
    {
        if (_iconGuardAllyPool != null)
        {
            foreach (var o in _iconGuardAllyPool)
            {
                if (o != null) Destroy(o);
            }
            _iconGuardAllyPool = null;
        }
        if (_iconGuardEnemyPool != null)
        {
            foreach (var o in _iconGuardEnemyPool)
            {
                if (o != null) Destroy(o);
            }
            _iconGuardEnemyPool = null;
        }
        if (_iconIsMovingPools != null)
        {
            foreach (var pool in _iconIsMovingPools)
            {
                if (pool != null) foreach (var o in pool)
                {
                    if (o != null) Destroy(o);
                }
            }
            _iconIsMovingPools = null;
        }
    }

    /// <summary>
    /// The map field is cleared before the displays are destroyed, so the map is already gone while
    /// DestroyAll runs on each display.
    /// </summary>
    private void TryDestroyNodes()
    {
        if (_displayByNode == null) return;
        var displays = _displayByNode.Values.ToArray();
        _displayByNode = null;
        foreach (var display in displays)
        {
            display.DestroyAll();
        }
    }

    /// <summary>
    /// Controllers are copied to an array and the dictionary dropped before destruction; entries
    /// that are null are skipped.
    /// </summary>
    private void TryDestroySquads()
    {
        if (_squadControllers == null) return;
        var squads = _squadControllers.Values.ToArray();
        _squadControllers = null;
        foreach (var squad in squads) if (squad != null)
        {
            squad.DestroyAll();
        }
    }

    /// <summary>
    /// Returns the pool entry at index and activates it, growing the pool with new instances of the
    /// prefab until that index exists.
    /// </summary>
    private static GameObject GetPooledObject(GameObject prefab, List<GameObject> pool, int index)
    {
        while (index >= pool.Count)
        {
            pool.Add(Instantiate(prefab));
        }
        var result = pool[index];
        if (!result.activeSelf)
            result.SetActive(true);
        return result;
    }
}
