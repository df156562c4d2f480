using System.IO;
using System.IO.Compression;

namespace NUtility.Shared
{
    /// <summary>
    /// Raw Deflate (RFC 1951) compression of byte arrays.
    /// </summary>
    public class NDeflateCompression : INCompressionProvider
    {
        public byte[] Compress(byte[] data)
        {
            return Compress(data, data.Length);
        }

        public byte[] Compress(byte[] data, int length)
        {
            using (var output = new MemoryStream())
            {
                using (var deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
                {
                    deflate.Write(data, 0, length);
                }
                return output.ToArray();
            }
        }

        public byte[] Decompress(byte[] data)
        {
            return Decompress(data, data.Length);
        }

        public byte[] Decompress(byte[] data, int length)
        {
            using (var input = new MemoryStream(data, 0, length))
            using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                deflate.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
