/*
 * Tracks which cells of a 16 by 16 dungeon map are explored, one bit per cell in a 256-bit
 * BitArray. The bits persist as a Base64 string of 32 bytes. Both that string and the explored
 * count are cached. Set clears the caches when a bit changes, and assigning DbString replaces the
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ThePit.Logic.Dungeons;
using NUtility.Shared;

namespace ThePit.Logic.Players
{
    public class DungeonExploration
    {
        //--- Constants
        private const int MAX_NODES = 256;
        private const int MAP_SIZE = 16;
        private const int EXPECTED_BYTES = 32; //--- (MAX_NODES/8)

        //--- Variables
        private string _dbString;
        public int DungeonId { get; set; }
        public int TrueCount
        {
            get
            {
                // Int32.MinValue marks the count as stale; any non-negative value is reused
                // without rescanning all 256 bits.
                if (_trueCount >= 0)
                    return _trueCount;

                _trueCount = 0;
                for (int i = 0; i < MAX_NODES; i++)
                {
                    if (_bits[i])
                        _trueCount++;
                }
                return _trueCount;
            }
        }

        //--- Serialization
        private readonly byte[] _bytes = new byte[EXPECTED_BYTES];
        public string DbString
        {
            get
            {
                if (_dbString != null)
                    return _dbString;
                
                // CopyTo packs bit 0 into the low bit of the first byte, giving 32 bytes and a
                // 44-character Base64 string.
                _bits.CopyTo(_bytes, 0);
                _dbString = Convert.ToBase64String(_bytes);
                return _dbString;
            }
            set
            {
                _dbString = value;

                byte[] data = Convert.FromBase64String(value);
                // Only exactly 32 decoded bytes are accepted; any other length throws.
                if (data.Length != EXPECTED_BYTES)
                    throw new Exception("Unexpected byte array length: " + data.Length + " vs " + EXPECTED_BYTES);

                _bits = new BitArray(data);
                _trueCount = Int32.MinValue;
            }
        }
        public bool Set(int x, int y, bool value)
        {
            // Row-major index: cell (3, 2) maps to bit 3 + 16 * 2 = 35.
            int index = x + MAP_SIZE * y;
            // Writing an unchanged value returns false and keeps both caches valid.
            if (_bits[index] == value)
                return false;

            _bits[index] = value;

            //--- Clear the cache
            _dbString = null;
            _trueCount = Int32.MinValue;
            return true;
        }
        public bool IsExplored(DungeonNode node)
        {
            return _bits[node.X + MAP_SIZE * node.Y];
        }
        public bool IsExplored(int x, int y)
        {
            return _bits[x + MAP_SIZE * y];
        }

        private BitArray _bits = new BitArray(MAX_NODES);
        private int _trueCount = Int32.MinValue;
    }
}
