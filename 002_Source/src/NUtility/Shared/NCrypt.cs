using System;
using System.Security.Cryptography;
using NUtility.Shared.Network;

namespace NUtility.Shared
{
    /// <summary>
    /// Packs strings (e.g. login credentials) into a blob only the server can read: [a one-time P-256 public key]
    /// [12-byte random nonce][16-byte tag][AES-GCM cipher of int count + each value as a long string]. The AES key is
    /// the SHA-256 of the ECDH secret of the one-time key and the server's key; the client holds only the public half
    /// of the server's key, and a changed blob fails its tag.
    /// </summary>
    public static class NCrypt
    {
        private const int NONCE_SIZE = 12;
        private const int TAG_SIZE = 16;
        private const string SERVER_PUBLIC_KEY = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEoB4o6qs4g8+Ykybm8Mf2Tvc6mRvIL9o1m9BQWJASU9Ge61OsGXlQbW1XA/tGqxxbcAWRJ0gttzvjyfq8WBk1Mg==";

        public static byte[] Serialize(string[] values)
        {
            var buffer = new BinaryBuffer();
            buffer.Write(values.Length);
            foreach (string value in values)
            {
                buffer.WriteLongString(value);
            }

            byte[] plain = buffer.ToArray();
            using (ECDiffieHellman client = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256))
            using (ECDiffieHellman server = ECDiffieHellman.Create())
            {
                server.ImportSubjectPublicKeyInfo(Convert.FromBase64String(SERVER_PUBLIC_KEY), out _);
                byte[] publicKey = client.ExportSubjectPublicKeyInfo();
                int start = publicKey.Length;
                var blob = new byte[start + NONCE_SIZE + TAG_SIZE + plain.Length];
                publicKey.CopyTo(blob, 0);
                RandomNumberGenerator.Fill(blob.AsSpan(start, NONCE_SIZE));
                using (var aes = new AesGcm(client.DeriveKeyFromHash(server.PublicKey, HashAlgorithmName.SHA256), TAG_SIZE))
                {
                    aes.Encrypt(blob.AsSpan(start, NONCE_SIZE), plain, blob.AsSpan(start + NONCE_SIZE + TAG_SIZE), blob.AsSpan(start + NONCE_SIZE, TAG_SIZE));
                }
                return blob;
            }
        }

        /// <param name="serverKey">The server's private key, whose public half the client encrypts to.</param>
        public static string[] Deserialize(byte[] blob, ECDiffieHellman serverKey)
        {
            byte[] plain;
            using (ECDiffieHellman client = ECDiffieHellman.Create())
            {
                client.ImportSubjectPublicKeyInfo(blob, out int start);
                plain = new byte[blob.Length - start - NONCE_SIZE - TAG_SIZE];
                using (var aes = new AesGcm(serverKey.DeriveKeyFromHash(client.PublicKey, HashAlgorithmName.SHA256), TAG_SIZE))
                {
                    aes.Decrypt(blob.AsSpan(start, NONCE_SIZE), blob.AsSpan(start + NONCE_SIZE + TAG_SIZE), blob.AsSpan(start + NONCE_SIZE, TAG_SIZE), plain);
                }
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
