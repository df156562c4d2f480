/*
 * Finds routes inside one dungeon with an A*-style search over the N, S, E and W links, costing
 * one per step and estimating by Manhattan distance. The search grows backwards from end, storing
 * G, F and Parent on the nodes themselves, so Parent points one step nearer end; finally blocks
 * wipe those fields and both working sets. The sets are instance fields, so one search must finish
 * before another starts on the same instance.
 */
using System;
using System.Collections.Generic;

namespace ThePit.Logic.Dungeons
{
	public class DungeonPathfinder
	{
		private readonly HashSet<DungeonNode> _pathClosed = new HashSet<DungeonNode>();
		private readonly HashSet<DungeonNode> _pathOpen = new HashSet<DungeonNode>();

		public DungeonNode GetNextStep(DungeonNode start, DungeonNode end)
		{
			if (start == null)
			{
				throw new ArgumentNullException("start");
			}

			if (end == null)
			{
				throw new ArgumentNullException("end");
			}

			if (start == end)
			{
				throw new Exception("start and end are the same");
			}

			if (start.Dungeon != end.Dungeon)
			{
				throw new Exception("start and end are not in same dungeon");
			}

			try
			{
				_pathOpen.Add(end);
				// At most 256 nodes are expanded; start.Parent is assigned only when start is
				// reached from a neighbour, so an unreachable start gives no step.
				int tests = 256;
				while (tests-- > 0)
				{
					DungeonNode current = null;
					foreach (DungeonNode node in _pathOpen)
					{
						// Picks the lowest F; on a tie the node later in set order replaces the
						// earlier one.
						if (current == null || node.F < current.F || node.F == current.F)
						{
							current = node;
						}
					}

					if (current == null || current == start)
					{
						break;
					}

					_pathOpen.Remove(current);
					_pathClosed.Add(current);

					if (current.N != null)
					{
						PathfindTest(current.N, current, start);
					}

					if (current.S != null)
					{
						PathfindTest(current.S, current, start);
					}

					if (current.E != null)
					{
						PathfindTest(current.E, current, start);
					}

					if (current.W != null)
					{
						PathfindTest(current.W, current, start);
					}
				}

				// Because the search grew from end, start.Parent is the first node to step onto
				// when walking toward end.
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

		/// <summary>
		/// As an iterator, neither the checks nor the search run until enumeration begins, and the
		/// cleanup in finally runs only when enumeration ends or is disposed.
		/// </summary>
		public IEnumerable<DungeonNode> GetPath(DungeonNode start, DungeonNode end)
		{
			if (start == null)
			{
				throw new ArgumentNullException("start");
			}

			if (end == null)
			{
				throw new ArgumentNullException("end");
			}

			if (start == end)
			{
				throw new Exception("start and end are the same");
			}

			if (start.Dungeon != end.Dungeon)
			{
				throw new Exception("start and end are not in same dungeon");
			}

			try
			{
				_pathOpen.Add(end);
				int tests = 256;
				while (tests-- > 0)
				{
					DungeonNode current = null;
					foreach (DungeonNode node in _pathOpen)
					{
						if (current == null || node.F < current.F || node.F == current.F)
						{
							current = node;
						}
					}

					if (current == null || current == start)
					{
						break;
					}

					_pathOpen.Remove(current);
					_pathClosed.Add(current);

					if (current.N != null)
					{
						PathfindTest(current.N, current, start);
					}

					if (current.S != null)
					{
						PathfindTest(current.S, current, start);
					}

					if (current.E != null)
					{
						PathfindTest(current.E, current, start);
					}

					if (current.W != null)
					{
						PathfindTest(current.W, current, start);
					}
				}

				// Walks Parent links from the step after start up to end, whose Parent stays null
				// because it is closed first.
				DungeonNode pTarget = start.Parent;
				while (pTarget != null)
				{
					yield return pTarget;
					pTarget = pTarget.Parent;
				}
			}
			finally
			{
				ClearPathfinding(_pathClosed);
				ClearPathfinding(_pathOpen);
				_pathClosed.Clear();
				_pathOpen.Clear();
			}
		}

		private void PathfindTest(DungeonNode neighbor, DungeonNode current, DungeonNode target)
		{
			if (_pathOpen.Contains(neighbor))
			{
				if (current.G + 1 < neighbor.G)
				{
					neighbor.G = current.G + 1;
					// F is cost so far plus Manhattan distance to start: a neighbour at (3,1) with
					// start at (0,0) and G of 2 gets F = 3 + 1 + 2 = 6.
					neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
					neighbor.Parent = current;
				}
			}
			else if (!_pathClosed.Contains(neighbor))
			{
				neighbor.G = current.G + 1;
				neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
				neighbor.Parent = current;
				_pathOpen.Add(neighbor);
			}
		}

		private static void ClearPathfinding(IEnumerable<DungeonNode> nodes)
		{
			foreach (DungeonNode node in nodes)
			{
				node.G = 0;
				node.F = 0;
				node.Parent = null;
			}
		}
	}
}
