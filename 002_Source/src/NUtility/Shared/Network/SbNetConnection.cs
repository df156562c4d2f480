using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// The socket half shared by client and server sessions. Each frame is
    /// [int32 little-endian payload length][byte kind][payload]; a payload above the max message size is
    /// refused on send and ends the session on receive. Kinds: Data (one whole message), Iv (16 random bytes
    /// the server sends first on a non-plain session; the client counts as connected once it arrives),
    /// Ping/Pong (a timestamp echoed back, giving the round trip), Bye (the reason byte of a disconnect).
    /// Frames are not encrypted; the login blob is protected by NCrypt.
    /// </summary>
    internal sealed class SbNetConnection
    {
        private const byte FRAME_DATA = 0;
        private const byte FRAME_IV = 1;
        private const byte FRAME_PING = 2;
        private const byte FRAME_PONG = 3;
        private const byte FRAME_BYE = 4;
        private const int HEADER_SIZE = 5;
        private const int IV_SIZE = 16;
        private const int PING_INTERVAL_MS = 2000;

        private readonly object _owner;
        private readonly IBraratorLogger _logger;
        private readonly Socket _socket;
        private readonly int _maxMessageSize;
        private readonly string _remoteIdentity;
        private readonly Action<byte[]> _onData;
        private readonly Action<SbNetDisconnectReason> _onDisconnect;
        private readonly object _sendLock = new object();
        private readonly byte[] _sendHeader = new byte[HEADER_SIZE];
        private Timer _pingTimer;
        private volatile bool _isConnected;
        private volatile int _ping = -1;
        private int _disconnected;

        public SbNetConnection(object owner, IBraratorLogger logger, Socket socket, int maxMessageSize, Action<byte[]> onData, Action<SbNetDisconnectReason> onDisconnect)
        {
            _owner = owner;
            _logger = logger;
            _socket = socket;
            _maxMessageSize = maxMessageSize;
            _remoteIdentity = socket.RemoteEndPoint == null ? "unknown" : socket.RemoteEndPoint.ToString();
            _onData = onData;
            _onDisconnect = onDisconnect;
            _socket.NoDelay = true;
        }

        public bool IsConnected
        {
            get { return _isConnected; }
        }

        public int Ping
        {
            get { return _ping; }
        }

        public string RemoteIdentity
        {
            get { return _remoteIdentity; }
        }

        /// <summary>Starts the reading thread and the pings; connected now, or once the server's IV arrives.</summary>
        public void Start(bool connected)
        {
            _isConnected = connected;
            _pingTimer = new Timer(SendPing, null, 0, PING_INTERVAL_MS);
            var thread = new Thread(ReadLoop) { IsBackground = true, Name = "SbNet " + _remoteIdentity };
            thread.Start();
        }

        public void SendIv()
        {
            SendFrame(FRAME_IV, RandomNumberGenerator.GetBytes(IV_SIZE), IV_SIZE);
        }

        public void Send(byte[] data, int length)
        {
            if (!_isConnected)
            {
                _logger.W(_owner, "Send", "Not connected to " + _remoteIdentity + ", message dropped");
                return;
            }
            if (length > _maxMessageSize)
            {
                _logger.E(_owner, "Send", "Message of " + length + " bytes refused, max is " + _maxMessageSize);
                return;
            }
            SendFrame(FRAME_DATA, data, length);
        }

        public void Disconnect(SbNetDisconnectReason reason)
        {
            Close(reason, true);
        }

        private void SendPing(object state)
        {
            var stamp = new byte[8];
            BinaryPrimitives.WriteInt64LittleEndian(stamp, Stopwatch.GetTimestamp());
            SendFrame(FRAME_PING, stamp, stamp.Length);
        }

        private void SendFrame(byte kind, byte[] payload, int length)
        {
            try
            {
                lock (_sendLock)
                {
                    BinaryPrimitives.WriteInt32LittleEndian(_sendHeader, length);
                    _sendHeader[4] = kind;
                    _socket.Send(new[] { new ArraySegment<byte>(_sendHeader), new ArraySegment<byte>(payload, 0, length) });
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                Close(SbNetDisconnectReason.Unknown, false);
            }
        }

        private void ReadLoop()
        {
            var header = new byte[HEADER_SIZE];
            try
            {
                while (Volatile.Read(ref _disconnected) == 0)
                {
                    if (!ReadExactly(header))
                    {
                        break;
                    }
                    int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                    if (length < 0 || length > _maxMessageSize)
                    {
                        _logger.W(_owner, "Read", "Frame of " + length + " bytes from " + _remoteIdentity + " refused, max is " + _maxMessageSize);
                        Close(SbNetDisconnectReason.InternalError, true);
                        return;
                    }
                    var payload = new byte[length];
                    if (!ReadExactly(payload))
                    {
                        break;
                    }
                    OnFrame(header[4], payload);
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                _logger.E(_owner, "Read", e);
                Close(SbNetDisconnectReason.InternalError, true);
            }
            Close(SbNetDisconnectReason.Unknown, false);
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = _socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        private void OnFrame(byte kind, byte[] payload)
        {
            switch (kind)
            {
                case FRAME_DATA:
                    try
                    {
                        _onData(payload);
                    }
                    catch (Exception e)
                    {
                        _logger.E(_owner, "OnData", e);
                    }
                    break;
                case FRAME_IV:
                    _isConnected = true;
                    break;
                case FRAME_PING:
                    SendFrame(FRAME_PONG, payload, payload.Length);
                    break;
                case FRAME_PONG:
                    long sent = BinaryPrimitives.ReadInt64LittleEndian(payload);
                    _ping = (int)Stopwatch.GetElapsedTime(sent).TotalMilliseconds;
                    break;
                case FRAME_BYE:
                    Close((SbNetDisconnectReason)payload[0], false);
                    break;
                default:
                    _logger.W(_owner, "Read", "Unknown frame kind " + kind + " from " + _remoteIdentity);
                    break;
            }
        }

        private void Close(SbNetDisconnectReason reason, bool tellRemote)
        {
            if (Interlocked.Exchange(ref _disconnected, 1) == 1)
            {
                return;
            }
            _isConnected = false;
            _ping = -1;
            _pingTimer?.Dispose();
            if (tellRemote)
            {
                SendFrame(FRAME_BYE, new[] { (byte)reason }, 1);
            }
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
            _socket.Close();
            _logger.I(_owner, "Disconnect", "Disconnected from " + _remoteIdentity + " (" + reason + ")");
            try
            {
                _onDisconnect(reason);
            }
            catch (Exception e)
            {
                _logger.E(_owner, "OnDisconnect", e);
            }
        }
    }
}
