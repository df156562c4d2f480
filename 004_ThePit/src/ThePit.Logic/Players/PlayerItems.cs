/*
 * Stores a player's items in a HashSet, so adding an item already held changes nothing, and IsFull
 * compares the count against the player's item cap.
 */
using System.Collections.Generic;
using ThePit.Logic.Items;

namespace ThePit.Logic.Players {
	public class PlayerItems {
		public readonly PitPlayer Player;
		public int Count { get { return _values.Count; } }
		/// <summary>
		/// A cap of 20 with 20 items counts as full. Add itself does not consult IsFull.
		/// </summary>
		public bool IsFull { get { return _values.Count >= Player.Caps.Items; } }
		public IEnumerable<PitItem> Values { get { return _values; } }
		private readonly HashSet<PitItem> _values = new HashSet<PitItem>();

		public PlayerItems(PitPlayer player) {
			Player = player;
		}

		internal bool Remove(PitItem value) {
			return _values.Remove(value);
		}

		internal void Add(PitItem value) {
			_values.Add(value);
		}
	}
}
