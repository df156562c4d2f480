using System;

namespace NUtility.Shared
{
    /// <summary>
    /// A random number source. Given a seed it always yields the same sequence. Not thread safe: use one per thread.
    /// </summary>
    public class SbRandom
    {
        private readonly Random _random;

        public SbRandom(int seed)
        {
            _random = new Random(seed);
        }

        public int Next()
        {
            return _random.Next();
        }

        public int Next(int max)
        {
            return _random.Next(max);
        }

        public int Next(int min, int max)
        {
            return _random.Next(min, max);
        }

        public bool NextBool()
        {
            return _random.Next(2) == 0;
        }
    }
}
