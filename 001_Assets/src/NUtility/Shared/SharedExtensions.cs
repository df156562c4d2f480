using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace NUtility.Shared {
    public static class SharedExtensions {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private static readonly Regex AccountRegex = new Regex("^[a-zA-Z0-9]{2,12}$");

        public static bool IsNearZero(this float value) {
            return NFloat.IsNearZero(value);
        }

        public static bool NearEquals(this float value, float other) {
            return NFloat.NearEquals(value, other);
        }

        public static bool IsEmail(this string value) {
            return !string.IsNullOrEmpty(value) && EmailRegex.IsMatch(value);
        }

        /// <summary>
        /// Account name: 2 to 12 letters or numbers.
        /// </summary>
        public static bool IsValidBraratorAccount(this string value) {
            return !string.IsNullOrEmpty(value) && AccountRegex.IsMatch(value);
        }

        /// <summary>
        /// Password: at least 7 characters, one of them a number (0 - 9).
        /// </summary>
        public static bool IsValidBraratorPassword(this string value) {
            return !string.IsNullOrEmpty(value) && value.Length >= 7 && value.Any(c => c >= '0' && c <= '9');
        }

        public static string GetLongDisplayTime(this DateTime time) {
            return TimeHelper.GetLongDisplayTime(time);
        }

        public static T Random<T>(this T[] values) {
            return RNG.Random(values);
        }
    }
}
