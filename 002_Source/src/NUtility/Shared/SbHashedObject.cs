using System.Threading;

namespace NUtility.Shared
{
    /// <summary>An object with a fixed, distinct hash code taken from a counter when it is created.</summary>
    public abstract class SbHashedObject
    {
        private static int _lastHash;
        private readonly int _hash = Interlocked.Increment(ref _lastHash);

        public override int GetHashCode()
        {
            return _hash;
        }
    }
}
