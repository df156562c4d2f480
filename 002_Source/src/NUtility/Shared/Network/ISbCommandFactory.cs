namespace NUtility.Shared.Network
{
    public interface ISbCommandFactory
    {
        SbNetCommand Create(byte typeByte);
    }
}
