namespace NUtility.Shared.Network
{
    public delegate void TcpConnectFailed(out bool retry);
}
