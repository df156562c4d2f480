/*
 * Builds random strings of a requested length from a fixed set of 18 capital letters, taking each
 * character from RNG.Random. Lengths of zero or less throw.
 */
#region

using System;

#endregion

namespace NUtility.Shared
{
    public static class NKeyGenerator
    {
        /// <summary>
        /// There are 18 letters, so a key of length n has at most 18^n values: 104,976 when n is 4.
        /// </summary>
        static readonly char[] LETTERS = new[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'P', 'Q', 'R', 'S', 'T', 'X', 'Y', 'Z' };

        public static string GenerateAlpha(int length)
        {
            // Throws a plain Exception rather than ArgumentOutOfRangeException, so a caller must
            // catch Exception to handle it.
            if (length <= 0)
                throw new Exception("Invalid Length");

            char[] data = new char[length];
            for (int i = 0; i < length; i++)
            {
                data[i] = RNG.Random(LETTERS);
            }
            return new string(data);
        }
    }
}
