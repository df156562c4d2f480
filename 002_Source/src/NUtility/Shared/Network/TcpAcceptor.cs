using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Listens on 127.0.0.1:port (0 = a free port, see Port) and accepts on its own thread. Each socket goes to
    /// the session factory; the session it returns is started, a null return closes the socket.
    /// </summary>
    public class TcpAcceptor : IDisposable
    {
        private readonly IBraratorLogger _logger;
        private readonly Func<Socket, SbServerSession> _sessionFactory;
        private readonly Socket _listener;
        private volatile bool _disposed;

        public TcpAcceptor(IBraratorLogger logger, int port, Func<Socket, SbServerSession> sessionFactory)
        {
            _logger = logger;
            _sessionFactory = sessionFactory;
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _listener.Bind(new IPEndPoint(IPAddress.Loopback, port));
            _listener.Listen(64);
            Port = ((IPEndPoint)_listener.LocalEndPoint).Port;
            _logger.I(this, "TcpAcceptor", "Listening on 127.0.0.1:" + Port);

            var thread = new Thread(AcceptLoop) { IsBackground = true, Name = "TcpAcceptor " + Port };
            thread.Start();
        }

        public int Port { get; }

        public void Dispose()
        {
            _disposed = true;
            _listener.Close();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = _listener.Accept();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    if (!_disposed)
                    {
                        _logger.E(this, "Accept", e);
                    }
                    return;
                }

                try
                {
                    SbServerSession session = _sessionFactory(socket);
                    if (session == null)
                    {
                        socket.Close();
                        continue;
                    }
                    session.Start();
                }
                catch (Exception e)
                {
                    _logger.E(this, "Accept", e);
                    socket.Close();
                }
            }
        }
    }
}
