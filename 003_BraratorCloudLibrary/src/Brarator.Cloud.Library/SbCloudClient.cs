/*
 * Connects to the cloud server over TCP and turns each public call into a numbered request that is
 * serialized, compressed and sent, then matched to its reply by request ID. Init stores an init
 * request and starts a TcpConnector; a session is created and the init request sent as its first
 * message only once the socket connects. Every other request method requires IsInitialized, builds
 * its request and returns it at once, and OnData later sets it to Success or Failed. The session,
 * init request, pending map and last blob hash are all guarded by _netLock, and Disconnect clears
 * them through Reset.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using NUtility.Shared;
using NUtility.Shared.Network;
using NUtility.Shared.Logging;

namespace Brarator.Cloud.Library
{
    public class SbCloudClient : ISbCloudClient
    {
        /// <summary>
        /// Connection wrapper that forwards socket events to the owning client, which checks it is
        /// still the current session before acting on its data.
        /// </summary>
        private class SbCloudClientSession : SbClientSession
        {
            private readonly SbCloudClient _client;
            public SbCloudClientSession(IBraratorLogger logger, Socket socket, SbCloudClient client)
                : base(logger, socket, true, 40960)
            {
                _client = client;
            }

            /// <summary>
            /// A dropped connection clears the whole client state through Disconnect, so pending
            /// requests are forgotten and Init must be called again.
            /// </summary>
            protected override void OnDisconnect(SbNetDisconnectReason reason)
            {
                _client.Disconnect(reason);
            }

            protected override void OnData(byte[] data)
            {
                _client.OnData(this, data);
            }
        }

        /// <summary>
        /// Static, so request IDs keep rising across all client instances and reconnects; Reset
        /// never rewinds it, so IDs from before a reconnect are not handed out again.
        /// </summary>
        private static int _requestIdInc;
        private readonly object _netLock = new object();
        private readonly INCompressionProvider _compression;
        private readonly string _gameName;
        private readonly IBraratorLogger _logger;
        /// <summary>
        /// Sent requests keyed by RequestId, where OnData looks replies up; entries stay after
        /// their reply and are removed only by Reset.
        /// </summary>
        private readonly Dictionary<int, SbCloudRequest> _requestsById = new Dictionary<int, SbCloudRequest>();
        private readonly INSerializeProvider _serializer = new NBinarySerializer();
        private bool _isConnecting;
        /// <summary>
        /// Serves as the "initialized" marker and as the source of the cloud key, secret and own
        /// player for later requests; it is set in Init before any connection exists.
        /// </summary>
        private SbCloudRequestInit _init;
        /// <summary>
        /// Last blob hash sent by SetBlob, already mixed with its index; it is 0 after Reset.
        /// </summary>
        private int _lastHash;
        private SbCloudClientSession _session;
        private TcpConnector _connector;

        public bool IsConnecting { get { lock(_netLock) { return _isConnecting; } } }
        public bool IsConnected { get { lock(_netLock) { return _session != null && _session.IsConnected; } } }
        /// <summary>
        /// True once Init has run and the socket is connected, which can be before the server has
        /// answered the init request.
        /// </summary>
        public bool IsInitialized { get { lock(_netLock) { return _init != null && IsConnected; } } }
        public SbCloudPlayer MyPlayer { get { lock(_netLock) { return _init == null ? null : _init.MyPlayer; } } }

        public SbCloudClient(INCompressionProvider compression, string gameName, IBraratorLogger logger)
        {
            _compression = compression;
            _gameName = gameName;
            _logger = logger;
            Reset();
        }

        private int GetNextRequestId()
        {
            lock (_netLock)
            {
                return _requestIdInc++;
            }
        }

        /// <summary>
        /// Clears per-connection request state only; the session and connector are dropped by
        /// Disconnect, which calls this first.
        /// </summary>
        private void Reset()
        {
            lock (_netLock)
            {
                _requestsById.Clear();
                _isConnecting = false;
                _init = null;
                _lastHash = 0;
            }
        }

        public void Dispose()
        {
            Disconnect(SbNetDisconnectReason.Disposed);
        }


        public void Disconnect()
        {
            Disconnect(SbNetDisconnectReason.Unknown);
        }

        public void Disconnect(SbNetDisconnectReason reason)
        {
            lock (_netLock)
            {
                Reset();
                // _session is cleared before the old session is told to disconnect, so if that
                // call reports back through OnDisconnect into this method, the re-entered call
                // finds no session and stops.
                var oldSession = _session;
                _session = null;
                if (oldSession != null)
                    oldSession.Disconnect(reason);
                // With the connector cleared, OnFailedCallback stops retrying a connection that is
                // still in progress.
                _connector = null;
            }
        }

        public SbCloudRequestInit Init(string hostname, int port, string myCloudKey, string myPlayerName, string mySecret)
        {
            // Empty strings are rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(myCloudKey))
                throw new ArgumentNullException("myCloudKey");
            if (string.IsNullOrEmpty(myPlayerName))
                throw new ArgumentNullException("myPlayerName");
            if (string.IsNullOrEmpty(mySecret))
                throw new ArgumentNullException("mySecret");

            lock (_netLock)
            {
                if (IsConnecting)
                    throw new Exception("Client is already connecting!");
                if (IsConnected)
                    throw new Exception("Client is already connected!");

                // Drops requests left from an earlier connection before the new init request takes
                // a fresh ID.
                Reset();
                _init = new SbCloudRequestInit(GetNextRequestId(), _gameName, myCloudKey, myPlayerName, mySecret);
                _isConnecting = true;
                _logger.I(this, "Init", "Server at " + hostname + ":" + port);
                // The connector reports back through the two callbacks; the init request is not
                // sent here but in OnSuccessCallback once the socket is up.
                _connector = new TcpConnector(_logger, OnSuccessCallback, OnFailedCallback, hostname, port, 6000);
                _connector.Connect();
            }

            // Returned before any connection exists; its status is set when the server's reply
            // reaches OnData.
            return _init;
        }

        private void OnFailedCallback(out bool retry)
        {
            // Retrying goes on until Disconnect or Dispose clears _connector.
            retry = _connector != null;
        }

        private void OnSuccessCallback(Socket socket)
        {
            _logger.I(this, "Connected", "Connected to " + socket.RemoteEndPoint);
            lock (_netLock)
            {
                // Init state is gone if Disconnect ran while connecting, so the late socket is
                // closed instead of becoming a session.
                if (_init == null)
                {
                    socket.Close();
                    return;
                }
                _session = new SbCloudClientSession(_logger, socket, this);
                _isConnecting = false;
                // The init request goes out as the first message on the new session; Send
                // registers it so the server's reply can be matched.
                Send(_init);
            }
        }

        private void OnData(SbCloudClientSession session, byte[] data)
        {
            if(_logger.Debug) 
                _logger.D(this, "Received", "Got " + data.Length + " bytes from " + session.RemoteIdentity);

            SbCloudRequestResult result;

            lock (_netLock)
            {
                // Data from a session that Disconnect has replaced or dropped is discarded.
                if (_session != session)
                    return;

                // Send compresses every outgoing message as a whole, and each incoming one is
                // decompressed here before it is deserialized.
                data = _compression.Decompress(data, data.Length);
                result = (SbCloudRequestResult)_serializer.Deserialize(data);

                _logger.I(this, "Received", "Result: " + result);
                SbCloudRequest request;
                // A result whose ID is not in the map, for example one arriving after Reset
                // cleared it, falls to the error log below.
                if (_requestsById.TryGetValue(result.RequestId, out request))
                {
                    var resultFail = result as SbCloudResultFailed;
                    if (resultFail != null)
                    {
                        request.SetStatus(SbCloudRequestStatus.Failed);
                        request.SetErrorMessage(resultFail.Reason);

                        // disconnect if you cant init
                        if (request == _init)
                        {
                            // A failed init leaves the client unusable, so it disconnects, which
                            // also clears every pending request.
                            _logger.W(this, "OnData", "Init Request Failed: " + resultFail.Reason);
                            Disconnect(SbNetDisconnectReason.ServerDeniedConnection);
                        }

                    }
                    else
                    {
                        var resultGotBlob = result as SbCloudResultGotBlob;
                        // Blob data is compressed on its own, as SetBlob does before sending, so
                        // it needs a second decompression inside the already decompressed message.
                        if (resultGotBlob != null && resultGotBlob.Blob != null && resultGotBlob.Blob.Data != null)
                        {
                            resultGotBlob.Blob.Data = _compression.Decompress(resultGotBlob.Blob.Data);
                        }

                        request.SetStatus(SbCloudRequestStatus.Success);
                        request.SetErrorMessage(null);
                        request.SetResult(result);
                    }
                }
                else
                {
                    _logger.E(this, "Received", "Got result without matching RequestID! (" + result + ")", true);
                }

            }
        }


        /// <summary>
        /// Each request method follows the same pattern: check IsInitialized, build the request
        /// with a fresh ID and the game name, hand it to Send, and return it so the caller can poll
        /// its status.
        /// </summary>
        public SbCloudRequestPlayerByCloudKey GetPlayer(string cloudKey)
        {
            lock (_netLock)
            {
                if(!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestPlayerByCloudKey(GetNextRequestId(), _gameName, cloudKey);
                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoresByCloudKey GetAllScores(string cloudKey)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestScoresByCloudKey(GetNextRequestId(), _gameName, cloudKey);
                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoresByPlayer GetAllScores(SbCloudPlayer player)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                // Only the player's Id is sent; a null player throws before any request is built.
                var request = new SbCloudRequestScoresByPlayer(GetNextRequestId(), _gameName, player.Id);
                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreboardByPage GetScoreboard(string scoreName, int index, int count, CloudTimeFilter filter)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestScoreboardByPage(
                    GetNextRequestId(), _gameName, scoreName, index, count, filter);

                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreboardByCloudKeys GetScoreboard(string scoreName, string[] cloudKeys)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestScoreboardByCloudKeys(
                    GetNextRequestId(), _gameName, scoreName, cloudKeys);

                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreboardByPlayers GetScoreboard(string scoreName, SbCloudPlayer[] players)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                // Players are reduced to their Ids; for example, players with Ids 5 and 9 become
                // [5, 9], and a null array or entry throws.
                var ids = new int[players.Length];
                for (int i = 0; i < players.Length; i++)
                    ids[i] = players[i].Id;

                var request = new SbCloudRequestScoreboardByPlayers(
                    GetNextRequestId(), _gameName, scoreName, ids);

                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreByCloudKey GetScore(string scoreName, string cloudKey)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestScoreByCloudKey(
                    GetNextRequestId(), _gameName, scoreName, cloudKey);

                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreByPlayer GetScore(string scoreName, SbCloudPlayer player)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestScoreByPlayer(
                    GetNextRequestId(), _gameName, scoreName, player.Id);

                Send(request);
                return request;
            }
        }

        public SbCloudRequestScoreByPlayer GetScore(string scoreName)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                // Uses the player recorded in the init request. The nested call takes _netLock
                // again, which is allowed because C# locks are reentrant.
                return GetScore(scoreName, _init.MyPlayer);
            }
        }

        public SbCloudRequestAddCloudKey AddCloudKey(string newCloudKey)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                // Requests that change data carry the cloud key and secret that were given to
                // Init.
                var request = new SbCloudRequestAddCloudKey(GetNextRequestId(), _gameName, _init.CloudKey, newCloudKey, _init.Secret);
                Send(request);
                return request;
            }
        }

        public SbCloudRequestSetScore SetScore(string scoreName, int value)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestSetScore(GetNextRequestId(), _gameName, scoreName, _init.CloudKey, value, _init.Secret);
                Send(request);
                return request;
            }
        }

        public SbCloudRequestSetBlob SetBlob(int blobIndex, byte[] blob)
        {
            // The blob is compressed before hashing, so the hash and the duplicate check below
            // work on the bytes actually sent.
            blob = _compression.Compress(blob);
            // Mixes the content hash with the index; for example, a hash of 10 at index 2 gives
            // 10*31+2 = 312, and unchecked lets large values wrap instead of throwing.
            var h = unchecked(Arrays.ComputeHash(blob) * 31 + blobIndex);

            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestSetBlob(GetNextRequestId(), _gameName, _init.CloudKey, blobIndex, blob, _init.Secret);
                // Only the most recent blob is remembered. Resending the same bytes to the same
                // index is marked Ignored and never registered, while alternating between two
                // blobs sends each one every time.
                if (h != _lastHash)
                {
                    _lastHash = h;
                    Send(request);
                }
                else
                {
                    request.SetStatus(SbCloudRequestStatus.Ignored);

                }

                return request;
            }
        }
        
        public SbCloudRequestBlob TryGetBlob(int blobIndex, int lastKnownBlobId)
        {
            lock (_netLock)
            {
                if (!IsInitialized)
                    throw new Exception("Brarator Cloud is not initialized!");

                var request = new SbCloudRequestBlob(GetNextRequestId(), _gameName, _init.CloudKey, _init.Secret, blobIndex, lastKnownBlobId);
                Send(request);
                return request;
            }
        }

        private void Send(SbCloudRequest request)
        {
            _logger.I(this, "Send", request.ToString());
            try
            {
                // A request that fails its own Validate is marked Error and is neither registered
                // nor sent.
                request.Validate();
            }
            catch (Exception e)
            {
                _logger.E(this, "Send", e, true);
                request.SetStatus(SbCloudRequestStatus.Error);
                request.SetErrorMessage(e.Message);
                return;
            }

            lock (_netLock)
            {
                // Not being connected is reported on the request rather than thrown, so callers
                // see it as status Error.
                if (!IsConnected)
                {
                    _logger.W(this, "Send", "Failed: Not Connected!");
                    request.SetStatus(SbCloudRequestStatus.Error);
                    request.SetErrorMessage("Not connected to Brarator Cloud!");
                    return;
                }

                // A request already in the map is left untouched and keeps its current status and
                // result.
                if (_requestsById.ContainsKey(request.RequestId))
                {
                    _logger.W(this, "Send", "Already sent RequestID #" + request.RequestId);
                    return;
                }

                // The request is registered before its bytes go out, so OnData, which waits on the
                // same lock, can find it when the reply arrives.
                _requestsById[request.RequestId] = request;
                request.SetStatus(SbCloudRequestStatus.Pending);
                request.SetErrorMessage(null);

                byte[] data;
                int length;
                _serializer.Serialize(request, out data, out length);
                data = _compression.Compress(data, length);
                // Logs the bytes saved; for example, 1000 serialized bytes compressed to 400 logs
                // 600.
                if(_logger.Debug)
                    _logger.D(this, "Send", "Sending " + data.Length + " bytes (Compressed: " + (length-data.Length) + ")");

                _session.Send(data, data.Length);
            }
        }

        
    }
}
