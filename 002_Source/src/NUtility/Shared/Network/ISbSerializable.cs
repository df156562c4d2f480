namespace NUtility.Shared.Network
{
    public interface ISbSerializable
    {
        void Serialize(IBinaryBuffer data);

        void Deserialize(IBinaryBuffer data);
    }
}
