/*
 * Records a player's quick-travel checkpoints and per-dungeon exploration bits as a
 * network-sendable object. Checkpoint edits raise OnChanged, whose override also drops the cached
 * set of checkpoint dungeons that PreSendTo walks after sending the player. Exploration edits go
 * straight to the DungeonExploration records and raise no change. Maintain prunes both against the
 * current dungeon tables and writes exploration totals into the player's stats.
 */
using FullSerializer;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerMap : SbNetSendable
	{
		public readonly PitPlayer Player;

		public int CheckpointCount => _checkpoints.Count;
		public IEnumerable<DungeonNode> Checkpoints
		{
			get { return _checkpoints; }
			set
			{
				_checkpoints = new HashSet<DungeonNode>(value);
				OnChanged();
			}
		}
		public IEnumerable<DungeonExploration> Exploration
		{
			get { return _explorationByDungeonId.Values; }
			// ToDictionary throws on a repeated DungeonId, and this setter calls no OnChanged.
			set { _explorationByDungeonId = value.ToDictionary(o => o.DungeonId); }
		}

		private HashSet<DungeonNode> _checkpoints = new HashSet<DungeonNode>();
		private Dictionary<int, DungeonExploration> _explorationByDungeonId = new Dictionary<int, DungeonExploration>();

		/// <summary>
		/// Distinct dungeons of the current checkpoints, built on first use and reset to null by
		/// OnChanged.
		/// </summary>
		private HashSet<PitDungeon> _cpDungeons = null;

		[fsIgnore]
		public IEnumerable<PitDungeon> CheckpointDungeons => GetCheckpointDungeons();

		private SetPlayerMapCommand _command;

		public PlayerMap(PitPlayer player)
		{
			Player = player;
		}

		public DungeonExploration GetExploration(PitDungeon dungeon)
		{
			return GetExploration(dungeon.Id);
		}
		public DungeonExploration GetExploration(int dungeonId)
		{
			DungeonExploration result;
			_explorationByDungeonId.TryGetValue(dungeonId, out result);
			return result;
		}
		/// <summary>
		/// Returns what DungeonExploration.Set reports; clearing a tile in a dungeon with no record
		/// returns false without creating one, so records appear only once a tile is explored.
		/// </summary>
		public bool SetExplored(DungeonNode node, bool isExplored)
		{
			DungeonExploration de;
			if (_explorationByDungeonId.TryGetValue(node.Dungeon.Id, out de)) return de.Set(node.X, node.Y, isExplored);
			if (!isExplored) return false;

			de = new DungeonExploration { DungeonId = node.Dungeon.Id };
			_explorationByDungeonId[node.Dungeon.Id] = de;

			return de.Set(node.X, node.Y, true);
		}

		public bool ContainsCheckpoint(DungeonNode node)
		{
			return node != null && _checkpoints.Contains(node);
		}
		/// <summary>
		/// Adds the whole batch and raises a single OnChanged, and only if at least one node was
		/// new.
		/// </summary>
		public void AddCheckpoints(DungeonNode[] nodes)
		{
			if (nodes == null || nodes.Length <= 0) return;

			bool changed = false;
			foreach (DungeonNode node in nodes)
			{
				if (_checkpoints.Add(node)) changed = true;
			}

			if (changed) OnChanged();
		}
		public void AddCheckpoint(DungeonNode node)
		{
			if (node == null) return;
			if (!_checkpoints.Add(node)) return;
			OnChanged();
		}

		public bool RemoveCheckpoint(DungeonNode node)
		{
			if (node == null) return false;
			if (!_checkpoints.Remove(node)) return false;
			OnChanged();
			return true;
		}
		public void RemoveCheckpoints(PitDungeon dungeon)
		{
			// Matches are gathered first because removing from a HashSet while enumerating it
			// throws.
			List<DungeonNode> toRemove = null;
			foreach (DungeonNode node in _checkpoints)
			{
				if (node.Dungeon == dungeon)
				{
					if (toRemove == null) toRemove = new List<DungeonNode>();
					toRemove.Add(node);
				}
			}
			if (toRemove == null) return;

			foreach (DungeonNode dn in toRemove) _checkpoints.Remove(dn);
			OnChanged();
		}
		/// <summary>
		/// Precondition: allDisabledNodes needs an entry for every dungeon id found both in
		/// allDungeons and in the exploration records, since the indexer throws on a missing key.
		/// </summary>
		public void Maintain(Dictionary<int, PitDungeon> allDungeons, Dictionary<int, DungeonNode[]> allDisabledNodes)
		{
			int mapsExplored = 0;
			int tilesExplored = 0;

			List<int> toRemove = null;
			foreach (int dungeonId in _explorationByDungeonId.Keys)
			{
				PitDungeon dungeon;
				if (allDungeons.TryGetValue(dungeonId, out dungeon))
				{
					DungeonExploration de = _explorationByDungeonId[dungeonId];

					DungeonNode[] disabledNodes = allDisabledNodes[dungeon.Id];
					// Disabled tiles are cleared before counting, so TrueCount covers only live
					// explored tiles.
					foreach (DungeonNode disabledNode in disabledNodes) de.Set(disabledNode.X, disabledNode.Y, false);

					tilesExplored += de.TrueCount;
					// A map counts as explored when disabled plus explored tiles reach 256, e.g.
					// 40 disabled and 216 explored.
					if (disabledNodes.Length + de.TrueCount >= 256) mapsExplored++;
				}
				else
				{
					if (toRemove == null) toRemove = new List<int>();
					toRemove.Add(dungeonId);
				}
			}
			// Stale ids are removed after the loop because a dictionary cannot change during
			// enumeration; this pruning raises no OnChanged.
			if (toRemove != null) toRemove.ForEach(dungeonId => _explorationByDungeonId.Remove(dungeonId));

			{//Checkpoints
				List<DungeonNode> toRemoveCP = null;

				foreach (DungeonNode o in _checkpoints)
				{
					// The key check short-circuits, so CanSeeCheckpoint never sees a node whose
					// dungeon is gone.
					if (!allDungeons.ContainsKey(o.Dungeon.Id) || !CanSeeCheckpoint(Player, o))
					{
						if (toRemoveCP == null) toRemoveCP = new List<DungeonNode>();
						toRemoveCP.Add(o);
					}
				}
				if (toRemoveCP != null)
				{
					toRemoveCP.ForEach(node => _checkpoints.Remove(node));
					OnChanged();
				}
			}

			{//Stats
				// Writes to the stats DbObj directly, so PlayerStats raises no change;
				// QuickTravelExplored counts the checkpoints left after pruning.
				var stats = Player.Stats.DbObj;
				stats.TilesExplored = tilesExplored;
				stats.MapsExplored = mapsExplored;
				stats.QuickTravelExplored = _checkpoints.Count;
			}
		}
		IEnumerable<PitDungeon> GetCheckpointDungeons()
		{
			return _cpDungeons ?? (_cpDungeons = new HashSet<PitDungeon>(_checkpoints.Select(o => o.Dungeon)));
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Player.SendTo(session, tested);
			foreach (PitDungeon dungeon in GetCheckpointDungeons()) dungeon.SendTo(session, tested);
		}
		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) { }

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null) _command = new SetPlayerMapCommand();
			_command.Set(this);
			return _command;
		}
		protected override void OnChanged()
		{
			_cpDungeons = null;
			base.OnChanged();
		}

		/// <summary>
		/// A checkpoint stays only if enabled, of QuickTravel type, with an exit and no portal
		/// destination, in a dungeon with no guild or the player's guild, and on an unlocked server
		/// unless the player is staff.
		/// </summary>
		static bool CanSeeCheckpoint(PitPlayer myPlayer, DungeonNode node)
		{
			if (node == null) return false;
			if (node.IsDisabled) return false;
			if (node.Checkpoint != CheckpointType.QuickTravel) return false;
			if (!node.HasExit) return false;
			if (node.PortalDestination != null) return false;
			if (node.Dungeon.Guild != null && node.Dungeon.Guild != myPlayer.Guild) return false;
			if (node.Dungeon.Server.IsLocked && !myPlayer.StaffMember) return false;
			return true;
		}
	}
}
