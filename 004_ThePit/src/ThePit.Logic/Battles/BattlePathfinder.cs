/*
 * Finds the next node to step to on a shortest four-way path by running A* backwards, from the end
 * node toward the start. G counts steps from the end, and F adds the Manhattan distance to the
 * start. The search state lives on the BattleNode objects themselves, through their G, F and
 * Parent fields, so the finally block resets every touched node and empties both sets. The result
 * is start.Parent, which is the start's neighbor one step closer to the end.
 */
using System;
using System.Collections.Generic;

namespace ThePit.Logic.Battles
{
    /// <summary>
    /// A simple implementation of the A* pathfinding algorithm.
    /// Searches from the end back towards the start and returns the node to step to from the start, or null if no path was found.
    /// </summary>
    public class BattlePathfinder
    {
        #region Public
        /// <summary>
        /// When this is true, fighters never block the search, and only natural blockers do.
        /// </summary>
        public bool IgnoreFighters = true;

        public BattleNode GetNextStep(BattleNode start, BattleNode end)
        {
            if (start == null) throw new ArgumentNullException("start");
            if (end == null) throw new ArgumentNullException("end");

            // A request where start and end are the same node throws.
            if (start == end) throw new Exception("start and end are the same");

            try
            {
                _pathOpen.Add(end);

                // The search is capped at 2048 expansions. When the loop ends, the start's current
                // Parent is returned, which is null if the start was never reached.
                var iters = 2048;
                while (iters-- > 0)
                {
                    BattleNode node = null;
                    foreach (var n in _pathOpen)
                    {
                        // A linear scan finds the lowest F. Because the comparison uses <=, a tie
                        // goes to the node enumerated last.
                        if (node == null || n.F <= node.F)
                        {
                            node = n;
                        }
                    }
                    // The search ends as soon as the start itself becomes the cheapest open node.
                    if (node == null || node == start) break;

                    _pathOpen.Remove(node);
                    _pathClosed.Add(node);

                    PathfindTest(node.N, node, start);
                    PathfindTest(node.S, node, start);
                    PathfindTest(node.E, node, start);
                    PathfindTest(node.W, node, start);
                }

                return start.Parent;
            }
            finally
            {
                ClearPathfinding(_pathClosed);
                ClearPathfinding(_pathOpen);
                _pathClosed.Clear();
                _pathOpen.Clear();
            }
        }

        readonly HashSet<BattleNode> _pathClosed = new HashSet<BattleNode>();
        readonly HashSet<BattleNode> _pathOpen = new HashSet<BattleNode>();

        void PathfindTest(BattleNode neighbor, BattleNode current, BattleNode target)
        {
            if (neighbor == null || neighbor.IsNaturalBlocked) return;
            // The start node is always enterable even when occupied, since it is normally the
            // moving fighter's own node.
            if (neighbor != target && !IgnoreFighters && neighbor.Fighter != null) return;

            if (_pathOpen.Contains(neighbor))
            {
                // If a node is already open and this route is shorter, it is re-parented and its G
                // and F are recomputed.
                if (current.G + 1 < neighbor.G)
                {
                    neighbor.G = current.G + 1;
                    neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                    neighbor.Parent = current;
                }
                return;
            }

            if (!_pathClosed.Contains(neighbor))
            {
                neighbor.G = current.G + 1;
                neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                neighbor.Parent = current;
                _pathOpen.Add(neighbor);
            }
        }

        static void ClearPathfinding(IEnumerable<BattleNode> nodes)
        {
            // These fields are reset to their defaults so the next search starts from clean node
            // state.
            foreach (var n in nodes)
            {
                n.G = 0;
                n.F = 0;
                n.Parent = null;
            }
        }
        #endregion
    }
}
