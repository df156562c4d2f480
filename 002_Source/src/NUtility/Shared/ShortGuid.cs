using System;

namespace NUtility.Shared
{
    public static class ShortGuid
    {
        /// <summary>
        /// A new Guid as 22 URL and file name safe characters.
        /// </summary>
        public static string Generate()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray())
                .Substring(0, 22)
                .Replace('/', '_')
                .Replace('+', '-');
        }
    }
}
