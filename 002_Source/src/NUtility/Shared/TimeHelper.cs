using System;
using System.Globalization;

namespace NUtility.Shared
{
    public static class TimeHelper
    {
        /// <summary>
        /// A UTC time shown in local time, e.g. "Dec 10, 2026 6:47 PM".
        /// </summary>
        public static string GetLongDisplayTime(DateTime utc)
        {
            var local = DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
            return local.ToString("MMM d, yyyy h:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The local time now, for use in a file name, e.g. "2026-12-10_18-47-05".
        /// </summary>
        public static string GetFileNameTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture);
        }
    }
}
