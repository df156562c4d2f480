/*
 * A client request with no payload that asks the server to unlock PvP. Serialize and Deserialize
 * do nothing, and Get always returns the same static instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class UnlockPvPRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestUnlockPvP; } }
        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly UnlockPvPRequest _cache = new UnlockPvPRequest();
        /// <summary>
        /// The Cache field is never reset here because the request has no fields to change.
        /// </summary>
        public static UnlockPvPRequest Get()
        {
            return _cache;
        }
    }
}
