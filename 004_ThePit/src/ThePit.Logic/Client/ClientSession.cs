/*
 * Client end of the network connection. The SbClientSession base hands each incoming message to
 * OnData, which decodes it through the shared factory into a ServerCommand and queues it under a
 * lock, so another thread can drain the queue with GetNextCommand. Disconnects are forwarded to
 * the IPitClient state. The account methods pack their string fields into a blob with
 * NCrypt.Serialize and send it as a request command.
 */
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Client
{
    public class ClientSession : SbClientSession
    {
        /// <summary>
        /// Static, so every session decodes commands with the same factory.
        /// </summary>
        private static readonly PitCommandType.PitCommandFactory _factory = new PitCommandType.PitCommandFactory();
        private readonly IBraratorLogger _logger;
        /// <summary>
        /// One buffer is reused for every message; OnData re-points it at each incoming array.
        /// </summary>
        private readonly IBinaryBuffer _readBuffer = new BinaryBuffer();
        private readonly Queue<ServerCommand> _commands = new Queue<ServerCommand>();
        private readonly IPitClient _state;

        public ClientSession(IBraratorLogger logger, Socket socket, IPitClient state)
            : base(logger, socket, false, 40960) //256 * 160
        {
            _logger = logger;
            _state = state;
        }

        protected override void OnDisconnect(SbNetDisconnectReason reason)
        {
            // Exceptions are logged rather than rethrown, so a failure inside the state's handler
            // does not propagate into the base class's disconnect path.
            try
            {
                _state?.Disconnect(reason);
            }
            catch (Exception e)
            {
                _logger.E(this, nameof(OnDisconnect), e);
            }
        }

        protected override void OnData(byte[] data)
        {
            try
            {
                _readBuffer.Set(data, 0);
                // If the created command is not a ServerCommand, the cast throws; the catch logs
                // it and the message is dropped.
                var command = (ServerCommand) SbNetCommand.Create(_factory, _readBuffer);
                lock (_commands)
                {
                    _commands.Enqueue(command);
                }
            }
            catch (Exception e)
            {
                _logger.E(this, nameof(OnData), e);
            }
        }

        public ServerCommand GetNextCommand()
        {
            ServerCommand c;
            lock (_commands)
            {
                // Returns null when the queue is empty, so callers poll until they get null.
                c = _commands.Count > 0 ? _commands.Dequeue() : null;
            }

            return c;
        }

        public void Login(string name, string password, string device, string info)
        {
            // The array order fixes the field order inside the blob; the three account methods
            // differ only in their fields and request type.
            var arr = new[] {name, password, device, info};
            var blob = NCrypt.Serialize(arr);

            var cmd = new AccountLoginRequest {Blob = blob};
            Send(cmd);
        }

        public void CreateAccount(string name, string password, string email, string device, string info)
        {
            var arr = new[] {name, password, email, device, info};
            var blob = NCrypt.Serialize(arr);

            var cmd = new AccountCreateRequest {Blob = blob};
            Send(cmd);
        }

        public void ResetPassword(string email, string device, string info)
        {
            var arr = new[] {email, device, info};
            var blob = NCrypt.Serialize(arr);

            var cmd = new AccountResetPasswordRequest {Blob = blob};
            Send(cmd);
        }
    }
}
