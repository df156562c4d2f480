/*
 * Client request that names a player, sent as one string. It is built through a single shared
 * instance and handled by the server.Execute overload for this type.
 */
namespace ThePit.Logic.Network.Requests
{
    using NUtility.Shared.Network;

    public class PlayerRequest : ClientRequest
    {
        private static readonly PlayerRequest _cache = new PlayerRequest();
        public string Name;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestPlayer; }
        }

        protected override int GetCacheBufferSize()
        {
            // Name must be non-null, because its length is read.
            return 1 + Name.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Name);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Name = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
        
        /// <summary>
        /// Refills and returns the shared instance, so a second call replaces the name in a request
        /// not yet sent.
        /// </summary>
        public static PlayerRequest Get(string name)
        {
            _cache.Cache = null;
            _cache.Name = name;

            return _cache;
        }
    }
}
