using System.Collections.Generic;
using System.Net.Sockets;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Server end of a session, built on an accepted socket. Nothing is read or sent before Start
    /// (TcpAcceptor calls it once the factory has returned the session); Start sends the IV frame unless the
    /// session is plain. OnData and OnDisconnect are called on the session's network thread.
    /// </summary>
    public abstract class SbServerSession : ISbServerSession
    {
        private readonly SbNetConnection _connection;
        private readonly bool _plain;

        protected SbServerSession(IBraratorLogger logger, Socket socket, bool plain, int maxMessageSize)
        {
            _plain = plain;
            _connection = new SbNetConnection(this, logger, socket, maxMessageSize, OnData, OnDisconnect);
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

        public void Start()
        {
            if (!_plain)
            {
                _connection.SendIv();
            }
            _connection.Start(true);
        }

        public void Send(ISbNetCommand command)
        {
            Send(command, null);
        }

        /// <summary>Sends the command's ContextObjects first (through their SendTo), then the command.</summary>
        public void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested)
        {
            HashSet<ISbNetSendable> context = command.ContextObjects;
            if (context != null)
            {
                tested = tested ?? new HashSet<ISbNetSendable>();
                foreach (ISbNetSendable obj in context)
                {
                    obj.SendTo(this, tested);
                }
            }
            byte[] message = SbNetCommand.GetMessage(command);
            _connection.Send(message, message.Length);
        }

        public void Send(ISbNetSendable value)
        {
            value.SendTo(this, new HashSet<ISbNetSendable>());
        }

        public void Send(byte[] data, int length)
        {
            _connection.Send(data, length);
        }

        public void Disconnect(SbNetDisconnectReason reason)
        {
            _connection.Disconnect(reason);
        }

        public abstract bool IsOwner(ISbNetSendable obj);

        protected abstract void OnData(byte[] data);

        protected abstract void OnDisconnect(SbNetDisconnectReason reason);
    }
}
