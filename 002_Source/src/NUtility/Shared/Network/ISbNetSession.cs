namespace NUtility.Shared.Network
{
    public interface ISbNetSession
    {
        bool IsConnected { get; }

        /// <summary>Last measured round trip in ms; -1 while unknown or disconnected.</summary>
        int Ping { get; }

        string RemoteIdentity { get; }

        void Send(ISbNetCommand command);

        void Disconnect(SbNetDisconnectReason reason);
    }
}
