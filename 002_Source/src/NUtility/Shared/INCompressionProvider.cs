namespace NUtility.Shared
{
    public interface INCompressionProvider
    {
        byte[] Compress(byte[] data);
        byte[] Compress(byte[] data, int length);
        byte[] Decompress(byte[] data);
        byte[] Decompress(byte[] data, int length);
    }
}
