using System.Collections.Generic;
using System.Text;

namespace NUtility.Shared
{
    public static class StringBuilderPool
    {
        private const int MAX_POOLED = 32;
        private static readonly Stack<StringBuilder> _pool = new Stack<StringBuilder>();

        public static StringBuilder Pop(int capacity)
        {
            lock (_pool)
            {
                if (_pool.Count > 0)
                {
                    var sb = _pool.Pop();
                    sb.EnsureCapacity(capacity);
                    return sb;
                }
            }
            return new StringBuilder(capacity);
        }

        public static void Recycle(StringBuilder sb)
        {
            if (sb == null)
                return;

            sb.Clear();
            lock (_pool)
            {
                if (_pool.Count < MAX_POOLED && !_pool.Contains(sb))
                    _pool.Push(sb);
            }
        }
    }
}
