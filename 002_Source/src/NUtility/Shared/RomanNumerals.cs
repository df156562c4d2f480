using System.Text;

namespace NUtility.Shared
{
    public static class RomanNumerals
    {
        private static readonly int[] VALUES = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] NUMERALS = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        /// <summary>
        /// The number in Roman numerals; an empty string for zero or less.
        /// </summary>
        public static string Get(int value)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < VALUES.Length && value > 0; i++)
            {
                while (value >= VALUES[i])
                {
                    sb.Append(NUMERALS[i]);
                    value -= VALUES[i];
                }
            }
            return sb.ToString();
        }
    }
}
