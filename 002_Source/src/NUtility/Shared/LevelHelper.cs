/*
 * Maps experience points to a level from 1 to 30 using a table of cumulative thresholds. The
 * static constructor copies the Lvl constants into an array indexed by level. GetXp reads that
 * array directly, and GetLevelAsInt scans it to find the highest threshold reached.
 * GetLevelAsDouble combines both to add the fraction of progress made toward the next level.
 */
using System;

namespace NUtility.Shared
{
    public static class LevelHelper
    {
        /// <summary>
        /// This is the upper bound for levels: GetXp rejects anything above it, and the table has
        /// one slot for each level up to it.
        /// </summary>
        public const int MAX_LEVEL = 30;

        public const int Lvl1 = 500;

        public const int Lvl2 = 1000;

        public const int Lvl3 = 2000;

        public const int Lvl4 = 4000;

        public const int Lvl5 = 8000;

        public const int Lvl6 = 14000;

        public const int Lvl7 = 22000;

        public const int Lvl8 = 32000;

        public const int Lvl9 = 44000;

        public const int Lvl10 = 58000;

        public const int Lvl11 = 74000;

        public const int Lvl12 = 92000;

        public const int Lvl13 = 112000;

        public const int Lvl14 = 134000;

        public const int Lvl15 = 158000;

        public const int Lvl16 = 184000;

        public const int Lvl17 = 212000;

        public const int Lvl18 = 242000;

        public const int Lvl19 = 274000;

        public const int Lvl20 = 308000;

        public const int Lvl21 = 346000;

        public const int Lvl22 = 388000;

        public const int Lvl23 = 434000;

        public const int Lvl24 = 484000;

        public const int Lvl25 = 538000;

        public const int Lvl26 = 596000;

        public const int Lvl27 = 658000;

        public const int Lvl28 = 724000;

        public const int Lvl29 = 794000;

        public const int Lvl30 = 868000;

        /// <summary>
        /// Slot n holds the experience threshold for level n. Slot 0 stays zero and is never read,
        /// because GetXp rejects level 0 and the scan starts at index 2.
        /// </summary>
        private static readonly int[] _xpByLevel;

        static LevelHelper()
        {
            _xpByLevel = new int[31];
            _xpByLevel[1] = Lvl1;
            _xpByLevel[2] = Lvl2;
            _xpByLevel[3] = Lvl3;
            _xpByLevel[4] = Lvl4;
            _xpByLevel[5] = Lvl5;
            _xpByLevel[6] = Lvl6;
            _xpByLevel[7] = Lvl7;
            _xpByLevel[8] = Lvl8;
            _xpByLevel[9] = Lvl9;
            _xpByLevel[10] = Lvl10;
            _xpByLevel[11] = Lvl11;
            _xpByLevel[12] = Lvl12;
            _xpByLevel[13] = Lvl13;
            _xpByLevel[14] = Lvl14;
            _xpByLevel[15] = Lvl15;
            _xpByLevel[16] = Lvl16;
            _xpByLevel[17] = Lvl17;
            _xpByLevel[18] = Lvl18;
            _xpByLevel[19] = Lvl19;
            _xpByLevel[20] = Lvl20;
            _xpByLevel[21] = Lvl21;
            _xpByLevel[22] = Lvl22;
            _xpByLevel[23] = Lvl23;
            _xpByLevel[24] = Lvl24;
            _xpByLevel[25] = Lvl25;
            _xpByLevel[26] = Lvl26;
            _xpByLevel[27] = Lvl27;
            _xpByLevel[28] = Lvl28;
            _xpByLevel[29] = Lvl29;
            _xpByLevel[30] = Lvl30;
        }

        public static int GetLevelAsInt(int xp)
        {
            // Anything at or below Lvl1, including zero or negative values, is level 1, and
            // anything at or above Lvl30 is level 30. The loop below therefore only sees values
            // strictly between these two thresholds.
            if (xp <= Lvl1)
                return 1;
            if (xp >= Lvl30)
                return 30;

            // Returns the first level whose next threshold exceeds xp. Because xp is below Lvl30,
            // the loop returns by i = 29 at the latest and never reads past index 30. For example,
            // xp = 3000 fails at i = 1 and i = 2 (thresholds 1000 and 2000) and returns 3, because
            // Lvl4 is 4000.
            for(int i=1; i<=MAX_LEVEL; i++)
            {
                if (_xpByLevel[i + 1] > xp)
                    return i;
            }

            return 30;
        }

        public static double GetLevelAsDouble(int xp)
        {
            int lvlInt = GetLevelAsInt(xp);
            if(lvlInt >= MAX_LEVEL)
                return MAX_LEVEL;

            // Interpolates linearly between the current level's threshold and the next one. For
            // example, xp = 3000 gives 3 + (3000 - 2000) / (4000 - 2000) = 3.5. Below Lvl1 the
            // fraction is negative, so xp = 0 gives 1 + (0 - 500) / 500 = 0.
            double min = GetXp(lvlInt);
            double max = GetXp(lvlInt+1);
            double delta = max - min;
            double deltaFromPrev = xp - min;
            return lvlInt + deltaFromPrev / delta;
        }

        public static int GetXp(int level)
        {
            // Levels outside 1 to 30 throw NotSupportedException instead of reading slot 0 or
            // indexing past the end of the array.
            if (level < 1 || level > MAX_LEVEL)
                throw new NotSupportedException("Level " + level + " is not supported!");
            return _xpByLevel[level];
        }
    }
}
