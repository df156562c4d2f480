/*
 * Exchanges the server's network version and id. Get builds the instance once from PitConstants.
 * Execute, on the receiving side, compares versions before it stores the server id.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SyncCommand : ServerCommand
    {
        public short ServerNetworkVersion;
        public int ServerId;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandSync; } }

        protected override int GetCacheBufferSize()
        {
            // Counts 2 bytes for the short version and 4 for the int id.
            return 6;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ServerNetworkVersion);
            data.Write(ServerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            ServerNetworkVersion = data.GetShort();
            ServerId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // Disconnects only when the incoming version is higher than this build's
            // SERVER_NETWORK_VERSION. An equal or lower version continues, and the server id is
            // stored.
            if (PitConstants.SERVER_NETWORK_VERSION < ServerNetworkVersion)
            {
                client.Disconnect(SbNetDisconnectReason.ServerNetworkVersionDifferent);
                return;
            }

            PitConstants.ServerId = ServerId;
        }

        /// <summary>
        /// Built on the first call to Get. The values read from PitConstants at that moment are
        /// returned on every later call.
        /// </summary>
        private static SyncCommand _cache;
        public static SyncCommand Get()
        {
            return _cache ?? (_cache = new SyncCommand()
            {
                ServerNetworkVersion = PitConstants.SERVER_NETWORK_VERSION,
                ServerId = PitConstants.ServerId
            });
        }
    }
}
