/*
 * Client-side view of one dungeon node: which squad stands in which numbered slot, which ways the
 * local player's squads are heading, and the display status of each path out of the node. Slots
 * live in two mirrored dictionaries, and each squad's Client.LastPositionTracker points back at
 * the tracker holding it; SetPosition refuses a squad still linked to any tracker. A companion
 * static class turns SquadAction and path-status values into names, categories and directions.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Guilds;
using NUtility.Shared;

namespace ThePit.Logic.Dungeons
{
	public class DungeonNodeClientComponent
	{
		public readonly DungeonNode Node;
		/// <summary>
		/// RefreshDisplayStatus writes south and east here; north and west are written by the
		/// neighbouring nodes' own refresh.
		/// </summary>
		public DungeonNodePathStatus PathStatusNorth, PathStatusSouth, PathStatusEast, PathStatusWest;
		/// <summary>
		/// Set by SetMySquadIsMoving and reset only together by ClearIsMySquadMoving, so several
		/// directions can be true at once.
		/// </summary>
		public bool IsMySquadMovingNorth, IsMySquadMovingSouth, IsMySquadMovingEast, IsMySquadMovingWest;
		private DungeonNodeStatus _status;

		public DungeonNodeStatus Status
		{
			get
			{
				return _status;
			}

			set
			{
				// Skipping an equal value avoids calling OnConfigurationChanged when nothing
				// changed.
				if (_status == value)
				{
					return;
				}

				_status = value;
				Node.OnConfigurationChanged(false);
			}
		}

		/// <summary>
		/// These two maps are kept as inverses: SetPosition and both ClearPosition overloads update
		/// them together.
		/// </summary>
		private readonly Dictionary<int, PitSquad> _squadByPosition = new Dictionary<int, PitSquad>();
		private readonly Dictionary<PitSquad, int> _positionBySquad = new Dictionary<PitSquad, int>();

		public DungeonNodeClientComponent(DungeonNode node)
		{
			Node = node;
		}

		public bool HasPosition(PitSquad squad)
		{
			if (squad == null)
			{
				throw new ArgumentNullException("squad");
			}

			return _positionBySquad.ContainsKey(squad);
		}

		public bool TryGetPosition(PitSquad squad, out int position)
		{
			if (squad == null)
			{
				throw new ArgumentNullException("squad");
			}

			return _positionBySquad.TryGetValue(squad, out position);
		}

		public PitSquad GetSquadAtPosition(int position)
		{
			PitSquad squad;
			_squadByPosition.TryGetValue(position, out squad);
			return squad;
		}

		public int GetNextOpenPosition(bool isMine)
		{
			// Scans upward from 2 for the player's own squads or 6 for others until a slot is
			// free; with slots 2 and 3 taken, a squad of mine gets 4.
			int i = (isMine ? 2 : 6);
			while (_squadByPosition.ContainsKey(i))
			{
				i++;
			}

			return i;
		}

		/// <summary>
		/// Candidates are tested in the caller's order and the first free one wins; an empty or
		/// fully taken list gives -1 and false.
		/// </summary>
		public bool TryGetOpenPosition(IEnumerable<int> tests, out int position)
		{
			foreach (int p in tests)
			{
				if (!_squadByPosition.ContainsKey(p))
				{
					position = p;
					return true;
				}
			}

			position = -1;
			return false;
		}

		public int ClearPosition(PitSquad squad)
		{
			if (squad == null)
			{
				throw new ArgumentNullException("squad");
			}

			// The back-link must point here, so a squad tracked by another node is refused before
			// either map is touched.
			if (squad.Client.LastPositionTracker != this)
			{
				throw new Exception(squad + " is not linked to this tracker");
			}

			int position;
			if (!_positionBySquad.TryGetValue(squad, out position))
			{
				throw new Exception(squad + " did not have a position assigned");
			}

			// Unlinking first lets SetPosition place the squad again on this or another node.
			squad.Client.LastPositionTracker = null;
			_squadByPosition.Remove(position);
			_positionBySquad.Remove(squad);
			return position;
		}

		public PitSquad ClearPosition(int position)
		{
			PitSquad squad;
			// TryGetValue leaves squad null for an empty slot, which is reported as an exception.
			_squadByPosition.TryGetValue(position, out squad);
			if (squad == null)
			{
				throw new Exception("Position " + position + " is already null");
			}

			if (squad.Client.LastPositionTracker != this)
			{
				throw new Exception(squad + " is not linked to this tracker");
			}

			squad.Client.LastPositionTracker = null;
			_squadByPosition.Remove(position);
			_positionBySquad.Remove(squad);
			return squad;
		}

		public void SetPosition(PitSquad squad, int position)
		{
			if (squad == null)
			{
				throw new ArgumentNullException("squad");
			}

			// A negative position means removal and routes to ClearPosition, which throws if the
			// squad holds no slot here.
			if (position >= 0)
			{
				if (_squadByPosition.ContainsKey(position))
				{
					throw new Exception("Position " + position + " already has " + squad);
				}

				// Any existing link is refused, including one to this node, so moving a squad
				// between slots here also needs a ClearPosition first.
				if (squad.Client.LastPositionTracker != null)
				{
					throw new Exception(squad + " is linked to another tracker");
				}

				squad.Client.LastPositionTracker = this;
				_squadByPosition[position] = squad;
				_positionBySquad[squad] = position;
			}
			else
			{
				ClearPosition(squad);
			}
		}

		public void ClearAllPositions()
		{
			// Every squad is unlinked before both maps are emptied, so none keeps pointing at this
			// node.
			foreach (PitSquad s in _squadByPosition.Values)
			{
				if (s != null)
				{
					s.Client.LastPositionTracker = null;
				}
			}

			_squadByPosition.Clear();
			_positionBySquad.Clear();
		}

		public void ClearIsMySquadMoving()
		{
			IsMySquadMovingNorth = false;
			IsMySquadMovingSouth = false;
			IsMySquadMovingEast = false;
			IsMySquadMovingWest = false;
		}

		public void SetMySquadIsMoving(Direction dir)
		{
			switch (dir)
			{
				case Direction.N: IsMySquadMovingNorth = true; break;
				case Direction.S: IsMySquadMovingSouth = true; break;
				case Direction.E: IsMySquadMovingEast = true; break;
				case Direction.W: IsMySquadMovingWest = true; break;
				// Any other value, including Direction.NULL, throws EnumValueException.
				default: throw new EnumValueException();
			}
		}

		public void RefreshDisplayStatus(PitGuild myGuild)
		{
			// Each node computes only its south and east paths and copies them into the
			// neighbour's north and west, so one refresh over every node fills all four sides;
			// north or west with no neighbour is set to Blocked here because no node would write
			// it.
			PathStatusSouth = Node.GetPathStatus(Node.S, myGuild);
			if (Node.S != null)
			{
				Node.S.Client.PathStatusNorth = PathStatusSouth;
			}

			PathStatusEast = Node.GetPathStatus(Node.E, myGuild);
			if (Node.E != null)
			{
				Node.E.Client.PathStatusWest = PathStatusEast;
			}

			if (Node.N == null)
			{
				PathStatusNorth = DungeonNodePathStatus.Blocked;
			}

			if (Node.W == null)
			{
				PathStatusWest = DungeonNodePathStatus.Blocked;
			}
		}
	}

	public static class Extensions
	{
		/// <summary>
		/// Only Open and AllyGuard count as passable; every other status is treated as blocked.
		/// </summary>
		public static bool IsBlocked(this DungeonNodePathStatus status)
		{
			switch (status)
			{
				case DungeonNodePathStatus.Open:
				case DungeonNodePathStatus.AllyGuard:
					return false;
				default:
					return true;
			}
		}

		public static string GetName(this SquadAction action)
		{
			// Actions without a case, such as SquadAction.NULL, display as "Unknown".
			switch (action)
			{
				case SquadAction.IdleNotGuarding: return "Idle";
				case SquadAction.IdleAndGuarding: return "Guarding";
				case SquadAction.Attacking: return "Attacking";
				case SquadAction.FightingNotGuarding: return "Fighting";
				case SquadAction.FightingAndGuarding: return "Fighting & Guarding";
				case SquadAction.Searching: return "Searching";
				case SquadAction.ExitWorldMap: return "Exit World Map";
				case SquadAction.Resting: return "Resting";
				case SquadAction.Confused: return "Confused";
				case SquadAction.Terrified: return "Terrified";
				case SquadAction.Puzzled: return "Puzzled";
				case SquadAction.MovingNorth: return "Moving North";
				case SquadAction.MovingSouth: return "Moving South";
				case SquadAction.MovingEast: return "Moving East";
				case SquadAction.MovingWest: return "Moving West";
				case SquadAction.MovingRelicNorth: return "Moving Relic North";
				case SquadAction.MovingRelicSouth: return "Moving Relic South";
				case SquadAction.MovingRelicEast: return "Moving Relic East";
				case SquadAction.MovingRelicWest: return "Moving Relic West";
				case SquadAction.StartingGuard: return "Starting Guard";
				case SquadAction.LoggingOut: return "Logging Out";
				case SquadAction.Gathering: return "Gathering";
				default: return "Unknown";
			}
		}

		public static bool CanCancel(this SquadAction action)
		{
			// Moves, relic moves, attacking, searching, gathering, exiting the map and starting a
			// guard can be cancelled; idle, fighting, resting, Confused, Terrified, Puzzled and
			// logging out cannot.
			switch (action)
			{
				case SquadAction.Attacking:
				case SquadAction.Searching:
				case SquadAction.ExitWorldMap:
				case SquadAction.MovingNorth:
				case SquadAction.MovingSouth:
				case SquadAction.MovingEast:
				case SquadAction.MovingWest:
				case SquadAction.MovingRelicNorth:
				case SquadAction.MovingRelicSouth:
				case SquadAction.MovingRelicEast:
				case SquadAction.MovingRelicWest:
				case SquadAction.StartingGuard:
				case SquadAction.Gathering:
					return true;
				default: return false;
			}
		}

		public static bool IsIdle(this SquadAction action)
		{
			switch (action)
			{
				case SquadAction.IdleNotGuarding:
				case SquadAction.IdleAndGuarding:
					return true;
				default: return false;
			}
		}

		public static bool IsFighting(this SquadAction action)
		{
			switch (action)
			{
				case SquadAction.FightingNotGuarding:
				case SquadAction.FightingAndGuarding:
					return true;
				default: return false;
			}
		}

		public static bool IsGuarding(this SquadAction action)
		{
			switch (action)
			{
				case SquadAction.IdleAndGuarding:
				case SquadAction.FightingAndGuarding:
					return true;
				default: return false;
			}
		}

		public static bool IsMoving(this SquadAction action)
		{
			switch (action)
			{
				case SquadAction.MovingNorth:
				case SquadAction.MovingSouth:
				case SquadAction.MovingEast:
				case SquadAction.MovingWest:
				case SquadAction.MovingRelicNorth:
				case SquadAction.MovingRelicSouth:
				case SquadAction.MovingRelicEast:
				case SquadAction.MovingRelicWest:
					return true;
				default: return false;
			}
		}

		public static bool IsMovingRelic(this SquadAction action)
		{
			switch (action)
			{
				case SquadAction.MovingRelicNorth:
				case SquadAction.MovingRelicSouth:
				case SquadAction.MovingRelicEast:
				case SquadAction.MovingRelicWest:
					return true;
				default: return false;
			}
		}

		/// <summary>
		/// Plain and relic moves both count for a direction; an unlisted direction gives false.
		/// </summary>
		public static bool IsMoving(this SquadAction action, Direction dir)
		{
			switch (dir)
			{
				case Direction.N: return (action == SquadAction.MovingNorth || action == SquadAction.MovingRelicNorth);
				case Direction.S: return (action == SquadAction.MovingSouth || action == SquadAction.MovingRelicSouth);
				case Direction.E: return (action == SquadAction.MovingEast || action == SquadAction.MovingRelicEast);
				case Direction.W: return (action == SquadAction.MovingWest || action == SquadAction.MovingRelicWest);
				default: return false;
			}
		}

		public static Direction GetDirection(this SquadAction action)
		{
			// Non-moving actions map to Direction.NULL; GetSquadMoveAction goes the other way for
			// the four compass directions.
			switch (action)
			{
				case SquadAction.MovingNorth:
				case SquadAction.MovingRelicNorth:
					return Direction.N;
				case SquadAction.MovingSouth:
				case SquadAction.MovingRelicSouth:
					return Direction.S;
				case SquadAction.MovingEast:
				case SquadAction.MovingRelicEast:
					return Direction.E;
				case SquadAction.MovingWest:
				case SquadAction.MovingRelicWest:
					return Direction.W;
				default:
					return Direction.NULL;
			}
		}

		public static bool UseStatusTime(this SquadAction action)
		{
			// The idle and fighting states, guarding or not, are the only ones that return false.
			switch (action)
			{
				case SquadAction.IdleNotGuarding:
				case SquadAction.IdleAndGuarding:
				case SquadAction.FightingNotGuarding:
				case SquadAction.FightingAndGuarding:
					return false;
				default: return true;
			}
		}

		public static SquadAction GetSquadMoveAction(this Direction dir, bool moveRelic)
		{
			switch (dir)
			{
				case Direction.N:
					return (moveRelic ? SquadAction.MovingRelicNorth : SquadAction.MovingNorth);
				case Direction.S:
					return (moveRelic ? SquadAction.MovingRelicSouth : SquadAction.MovingSouth);
				case Direction.E:
					return (moveRelic ? SquadAction.MovingRelicEast : SquadAction.MovingEast);
				case Direction.W:
					return (moveRelic ? SquadAction.MovingRelicWest : SquadAction.MovingWest);
				default:
					return SquadAction.NULL;
			}
		}
	}
}
