using System;
using System.Collections.Generic;
using System.Threading;

namespace NUtility.Shared
{
    /// <summary>
    /// The shared random source; each thread gets its own SbRandom.
    /// </summary>
    public static class RNG
    {
        private static readonly ThreadLocal<SbRandom> _random = new ThreadLocal<SbRandom>(() => new SbRandom(System.Random.Shared.Next()));

        public static SbRandom R => _random.Value;

        public static bool Coin()
        {
            return R.NextBool();
        }

        public static T Random<T>(IList<T> values)
        {
            return values[R.Next(values.Count)];
        }
    }
}
