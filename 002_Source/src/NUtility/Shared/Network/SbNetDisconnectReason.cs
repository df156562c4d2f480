namespace NUtility.Shared.Network
{
    public enum SbNetDisconnectReason
    {
        Unknown,
        BlankReason,
        Shutdown,
        Disposed,
        Purposefully,
        Obsolete,
        Inactive,
        TimedOut,
        ConnectTimeout,
        ConnectionFailed,
        ServerDeniedConnection,
        ServerNetworkVersionDifferent,
        LoginFailed,
        InternalError
    }
}
