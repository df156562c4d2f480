using System.Text;

namespace NUtility.Shared
{
    /// <summary>
    /// Light, reversible obfuscation of short texts (not encryption): UTF-8 bytes XOR a key stream made from two seeds.
    /// </summary>
    public static class NXor
    {
        public static byte[] Begin(string plain, int seedA, int seedB)
        {
            return Apply(Encoding.UTF8.GetBytes(plain ?? string.Empty), seedA, seedB);
        }

        public static string End(byte[] data, int seedA, int seedB)
        {
            return data == null ? string.Empty : Encoding.UTF8.GetString(Apply(data, seedA, seedB));
        }

        private static byte[] Apply(byte[] data, int seedA, int seedB)
        {
            var result = new byte[data.Length];
            int key = seedA;
            for (int i = 0; i < data.Length; i++)
            {
                key = unchecked(key * 31 + seedB + i);
                result[i] = (byte)(data[i] ^ key ^ (key >> 8));
            }
            return result;
        }
    }
}
