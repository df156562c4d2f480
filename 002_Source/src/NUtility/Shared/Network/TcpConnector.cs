using System;
using System.Net.Sockets;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Connects a TCP socket on a background thread and hands it to onSuccess (on that thread).
    /// Each attempt gives up after timeoutMs; onFailed then decides whether to try again.
    /// </summary>
    public class TcpConnector
    {
        private const int RETRY_DELAY_MS = 1000;

        private readonly IBraratorLogger _logger;
        private readonly Action<Socket> _onSuccess;
        private readonly TcpConnectFailed _onFailed;
        private readonly string _host;
        private readonly int _port;
        private readonly int _timeoutMs;

        public TcpConnector(IBraratorLogger logger, Action<Socket> onSuccess, TcpConnectFailed onFailed, string host, int port, int timeoutMs)
        {
            _logger = logger;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
            _host = host;
            _port = port;
            _timeoutMs = timeoutMs;
        }

        public void Connect()
        {
            var thread = new Thread(Run) { IsBackground = true, Name = "TcpConnector " + _host + ":" + _port };
            thread.Start();
        }

        /// <summary>One attempt, no retry.</summary>
        public static TcpConnector Connect(IBraratorLogger logger, Action<Socket, TcpConnector> onSuccess, Action<TcpConnector> onFailed, string host, int port, int timeoutMs)
        {
            TcpConnector connector = null;
            connector = new TcpConnector(logger, socket => onSuccess(socket, connector), (out bool retry) =>
            {
                retry = false;
                onFailed(connector);
            }, host, port, timeoutMs);
            connector.Connect();
            return connector;
        }

        private void Run()
        {
            bool retry = true;
            while (retry)
            {
                Socket socket = TryConnect();
                if (socket != null)
                {
                    try
                    {
                        _onSuccess(socket);
                    }
                    catch (Exception e)
                    {
                        _logger.E(this, "Connect", e);
                    }
                    return;
                }
                _onFailed(out retry);
                if (retry)
                {
                    Thread.Sleep(RETRY_DELAY_MS);
                }
            }
        }

        private Socket TryConnect()
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                using (var timeout = new CancellationTokenSource(_timeoutMs))
                {
                    socket.ConnectAsync(_host, _port, timeout.Token).AsTask().Wait();
                }
                return socket;
            }
            catch (Exception e)
            {
                _logger.W(this, "Connect", "Could not connect to " + _host + ":" + _port + ": " + e.GetBaseException().Message);
                socket.Close();
                return null;
            }
        }
    }
}
