namespace NUtility.Shared
{
    public interface INSerializeProvider
    {
        void Serialize(object obj, out byte[] data, out int length);
        object Deserialize(byte[] data);
    }
}
