using System.Net.Sockets;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Client end of a session. The constructor starts reading at once, so OnData and OnDisconnect can be called
    /// (on the network thread) before a derived constructor body has run. A plain session (the cloud) is connected
    /// at once; otherwise IsConnected turns true when the server's IV frame arrives.
    /// </summary>
    public abstract class SbClientSession : ISbNetSession
    {
        private readonly SbNetConnection _connection;

        protected SbClientSession(IBraratorLogger logger, Socket socket, bool plain, int maxMessageSize)
        {
            _connection = new SbNetConnection(this, logger, socket, maxMessageSize, OnData, OnDisconnect);
            _connection.Start(plain);
        }

        public bool IsConnected
        {
            get { return _connection.IsConnected; }
        }

        public int Ping
        {
            get { return _connection.Ping; }
        }

        public string RemoteIdentity
        {
            get { return _connection.RemoteIdentity; }
        }

        public void Send(ISbNetCommand command)
        {
            byte[] message = SbNetCommand.GetMessage(command);
            _connection.Send(message, message.Length);
        }

        public void Send(byte[] data, int length)
        {
            _connection.Send(data, length);
        }

        public void Disconnect(SbNetDisconnectReason reason)
        {
            _connection.Disconnect(reason);
        }

        protected abstract void OnData(byte[] data);

        protected abstract void OnDisconnect(SbNetDisconnectReason reason);
    }
}
