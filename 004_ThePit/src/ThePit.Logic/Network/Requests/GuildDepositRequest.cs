/*
 * Carries an amount of silvers for a guild deposit as one 4-byte int. Get fills a single shared
 * static instance, and Execute passes it to the server overload that takes this type.
 */
namespace ThePit.Logic.Network.Requests
{
    public class GuildDepositRequest : ClientRequest
    {
        private static readonly GuildDepositRequest _cache = new GuildDepositRequest();

        public static GuildDepositRequest Get(int silvers)
        {
            _cache.Cache = null;

            _cache.Silvers = silvers;

            return _cache;
        }

        /// <summary>
        /// Written and read as a signed int, so this class allows negative amounts; no range check
        /// happens here.
        /// </summary>
        public int Silvers;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestGuildDeposit; }
        }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(Silvers);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            Silvers = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
