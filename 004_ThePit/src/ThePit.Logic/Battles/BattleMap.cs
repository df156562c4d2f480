/*
 * Holds a square grid of battle nodes, built either from a byte stream or from a blocking matrix,
 * and can write itself back out. Both constructors fill _nodes with x as the outer index and y as
 * the inner one, mark each node's natural blocking, and link neighbors only once every node
 * exists. Serialize writes type, weather and size bytes, then one bool per node in the same
 * x-then-y order the stream constructor reads.
 */
using System;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Battles {
	public class BattleMap : SbHashedObject {
		public readonly MapType Type;
		public readonly MapWeather Weather;
		public readonly int Size;
		private readonly BattleNode[][] _nodes;
		/// <summary>
		/// Integer halving picks the middle: Size 5 gives [2][2], and an even Size 4 also gives
		/// [2][2]. The compass nodes treat y 0 as the N edge and x 0 as the W edge.
		/// </summary>
		public BattleNode Center => _nodes[Size / 2][Size / 2];
		public BattleNode NW => _nodes[0][0];
		public BattleNode N => _nodes[Size / 2][0];
		public BattleNode NE => _nodes[Size - 1][0];
		public BattleNode E => _nodes[Size - 1][Size / 2];
		public BattleNode SE => _nodes[Size - 1][Size - 1];
		public BattleNode S => _nodes[Size / 2][Size - 1];
		public BattleNode SW => _nodes[0][Size - 1];
		public BattleNode W => _nodes[0][Size / 2];

		public BattleMap(IBinaryBuffer data) {
			Type = (MapType)data.GetByte();
			Weather = (MapWeather)data.GetByte();
			// Size comes from one byte, so it ranges 0 to 255, which matches the byte cast in
			// Serialize.
			Size = data.GetByte();

			_nodes = new BattleNode[Size][];
			for (int x = 0; x < Size; x++) {
				_nodes[x] = new BattleNode[Size];
				for (int y = 0; y < Size; y++) {
					var node = new BattleNode(this, x, y);
					node.SetIsNaturalBlocked(data.GetBool());
					_nodes[x][y] = node;
				}
			}
			// Neighbors are linked after the whole grid is filled because SetNeighbors is handed
			// the complete array.
			SetNodeNeighbors();
		}

		public BattleMap(MapType type, MapWeather weather, bool[][] blocking) {
			Type = type;
			Weather = weather;
			// Size is taken from the outer length, so each blocking[x] must hold at least Size
			// entries or indexing throws.
			Size = blocking.Length;

			_nodes = new BattleNode[Size][];
			for (int x = 0; x < Size; x++) {
				_nodes[x] = new BattleNode[Size];
				for (int y = 0; y < Size; y++) {
					var node = new BattleNode(this, x, y);
					node.SetIsNaturalBlocked(blocking[x][y]);
					_nodes[x][y] = node;
				}
			}
			SetNodeNeighbors();
		}

		public void Serialize(IBinaryBuffer data) {
			data.Write((byte)Type);
			data.Write((byte)Weather);
			data.Write((byte)Size);

			for (int x = 0; x < Size; x++) {
				for (int y = 0; y < Size; y++) {
					data.Write(_nodes[x][y].IsNaturalBlocked);
				}
			}
		}

		private void SetNodeNeighbors() {
			for (int x = 0; x < Size; x++) {
				for (int y = 0; y < Size; y++) {
					_nodes[x][y].SetNeighbors(_nodes);
				}
			}
		}

		/// <summary>
		/// Out-of-range coordinates give null rather than throwing, e.g. GetNode(-1, 0) or
		/// GetNode(Size, 0).
		/// </summary>
		public BattleNode GetNode(int x, int y) {
			if (x >= 0 && y >= 0 && x < Size && y < Size) {
				return _nodes[x][y];
			}
			return null;
		}
	}
}
