using System.Threading;

namespace NUtility.Shared
{
    /// <summary>
    /// LastChangedId is 0 until the first change; each OnChanged takes the next id of one counter shared by all
    /// objects, so a changed object never shows an id seen before.
    /// </summary>
    public abstract class SbMutable
    {
        private static int _lastId;

        public int LastChangedId { get; private set; }

        protected virtual void OnChanged()
        {
            LastChangedId = Interlocked.Increment(ref _lastId);
        }
    }
}
