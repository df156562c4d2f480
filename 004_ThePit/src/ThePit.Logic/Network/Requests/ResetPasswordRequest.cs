/*
 * Client request to reset an account password, carrying a network version and an opaque byte blob
 * in that order. It goes to the server's Execute overload for this request type.
 */
namespace ThePit.Logic.Network.Requests
{
    using NUtility.Shared.Network;

    public class AccountResetPasswordRequest : ClientRequest
    {
        /// <summary>
        /// Set by default to the constant this build was compiled with and written before the blob.
        /// </summary>
        public short ServerNetworkVersion = PitConstants.SERVER_NETWORK_VERSION;
        public byte[] Blob;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestAccountResetPassword; }
        }

        protected override int GetCacheBufferSize()
        {
            // Blob has to be non-null when this is called.
            return 6 + Blob.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ServerNetworkVersion);
            data.Write(Blob);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            ServerNetworkVersion = data.GetShort();
            Blob = data.GetBytes();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
