using System;
using System.Collections.Generic;
using System.Linq;

namespace NUtility.Shared
{
    public static class EnumUtil
    {
        /// <summary>
        /// All values of the enum in declared order, less the ones given.
        /// </summary>
        public static IEnumerable<T> GetValues<T>(params T[] exclude) where T : struct, Enum
        {
            var values = Enum.GetValues<T>();
            if (exclude == null || exclude.Length == 0)
                return values;
            return values.Where(o => Array.IndexOf(exclude, o) < 0);
        }
    }
}
