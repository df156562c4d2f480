// Stand-in for the Brarator Cloud server (see CloudServer.cs): one client's session. It reads each request as
// SbCloudClient sends it (NBinarySerializer, then Deflate), validates and executes it, and answers likewise.
using System;
using System.Net.Sockets;
using Brarator.Cloud.Library;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;

namespace Brarator.Cloud.Server
{
    public class CloudServerSession : SbServerSession, ISbCloudServerSession
    {
        private const int MAX_MESSAGE_SIZE = 40960; // as SbCloudClient's session

        private readonly IBraratorLogger _logger;
        private readonly CloudServer _server;
        private readonly INCompressionProvider _compression = new NDeflateCompression();
        private readonly INSerializeProvider _serializer = new NBinarySerializer();

        // set by a successful Init; until then only Init is executed
        public SbCloudPlayer Player { get; set; }

        public CloudServerSession(IBraratorLogger logger, Socket socket, CloudServer server)
            : base(logger, socket, true, MAX_MESSAGE_SIZE)
        {
            _logger = logger;
            _server = server;
        }

        public override bool IsOwner(ISbNetSendable obj)
        {
            return false; // the cloud sends results, never an ISbNetSendable
        }

        protected override void OnData(byte[] data)
        {
            var request = (SbCloudRequest)_serializer.Deserialize(_compression.Decompress(data, data.Length));
            _logger.I(this, "Received", request + " from " + RemoteIdentity);

            SbCloudRequestResult result;
            try
            {
                request.Validate();
                if (Player == null && !(request is SbCloudRequestInit))
                    result = new SbCloudResultFailed(request.RequestId, "Brarator Cloud is not initialized!");
                else
                    result = _server.Answer(this, request);
            }
            catch (Exception e)
            {
                result = new SbCloudResultFailed(request.RequestId, e.Message);
            }
            Send(result);
        }

        public void Send(SbCloudRequestResult result)
        {
            _logger.I(this, "Send", result + " to " + RemoteIdentity);
            byte[] data;
            int length;
            _serializer.Serialize(result, out data, out length);
            data = _compression.Compress(data, length);
            Send(data, data.Length);
        }

        protected override void OnDisconnect(SbNetDisconnectReason reason)
        {
            _logger.I(this, "OnDisconnect", (Player == null ? "Session" : Player.ToString()) + " left (" + reason + ")");
        }
    }
}
