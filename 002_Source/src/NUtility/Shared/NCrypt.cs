using System;
using System.Security.Cryptography;
using System.Text;
using NUtility.Shared.Network;

namespace NUtility.Shared
{
    /// <summary>
    /// Packs strings (e.g. login credentials) into an AES-CBC blob: [16-byte random IV][cipher of
    /// int count + each value as a long string]. Client and server share the key.
    /// </summary>
    public static class NCrypt
    {
        private const int IV_SIZE = 16;
        private static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes("NUtility.Shared.NCrypt"));

        public static byte[] Serialize(string[] values)
        {
            var buffer = new BinaryBuffer();
            buffer.Write(values.Length);
            foreach (string value in values)
            {
                buffer.WriteLongString(value);
            }

            byte[] iv = RandomNumberGenerator.GetBytes(IV_SIZE);
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                byte[] cipher = aes.EncryptCbc(buffer.ToArray(), iv);
                var blob = new byte[IV_SIZE + cipher.Length];
                iv.CopyTo(blob, 0);
                cipher.CopyTo(blob, IV_SIZE);
                return blob;
            }
        }

        public static string[] Deserialize(byte[] blob)
        {
            byte[] plain;
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                plain = aes.DecryptCbc(new ReadOnlySpan<byte>(blob, IV_SIZE, blob.Length - IV_SIZE), new ReadOnlySpan<byte>(blob, 0, IV_SIZE));
            }

            var buffer = new BinaryBuffer();
            buffer.Set(plain, 0);
            var values = new string[buffer.GetInt()];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = buffer.GetLongString();
            }
            return values;
        }
    }
}
