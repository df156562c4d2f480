/*
 * Provides two stateless helpers: a lazy concatenation of up to six sequences, and a 32-bit hash
 * computed over bytes.
 */
using System.Collections.Generic;

namespace NUtility.Shared
{
    public static class Arrays
    {
        /// <summary>
        /// Nothing is read until the result is enumerated, and items come out in argument order
        /// with duplicates kept. Only b to f are checked for null, so a null a throws once
        /// enumeration starts.
        /// </summary>
        public static IEnumerable<T> Merge<T>(IEnumerable<T> a, IEnumerable<T> b = null, IEnumerable<T> c = null, IEnumerable<T> d = null, IEnumerable<T> e = null, IEnumerable<T> f = null)
        {
            foreach (var k in a)
                yield return k;
            if (b != null)
                foreach (var k in b)
                    yield return k;
            if (c != null)
                foreach (var k in c)
                    yield return k;
            if (d != null)
                foreach (var k in d)
                    yield return k;
            if (e != null)
                foreach (var k in e)
                    yield return k;
            if (f != null)
                foreach (var k in f)
                    yield return k;
        }

        /// <summary>
        /// Applies FNV-1a over the bytes, XORing each byte in and then multiplying by the FNV
        /// prime, and then runs shift-and-add/XOR steps that spread the bits further. The unchecked
        /// block lets the multiply wrap and allows the offset basis above int.MaxValue to be cast
        /// to int. An empty array returns the mixed offset basis alone.
        /// </summary>
        public static int ComputeHash(params byte[] data) {
        unchecked {
            int hash = (int)2166136261;
            for (int i = 0; i < data.Length; i++) {
                hash = (hash ^ data[i]) * 16777619;
            }

                hash = hash + (hash << 13);
                hash = hash ^ (hash >> 7);
                hash = hash + (hash << 3);
                hash = hash ^ (hash >> 17);
                hash = hash + (hash << 5);
                return hash;
            }
        }
    }
}
