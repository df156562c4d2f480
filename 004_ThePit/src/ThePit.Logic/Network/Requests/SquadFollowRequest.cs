/*
 * Asks the server to make one squad follow another, or to follow none when the target is null. Get
 * fills a shared static instance; on the server, Execute passes it to the server's handler for
 * this request type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadFollowRequest : ClientRequest
    {
        private static readonly SquadFollowRequest _cache = new SquadFollowRequest();

        public int SquadId;
        public int TargetId;

        public override byte TypeIdentityByte => PitRequestType.RequestSquadFollow;

        protected override int GetCacheBufferSize()
            => (sizeof(int) * 2);

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.SquadId);
            data.Write(this.TargetId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
            this.TargetId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static SquadFollowRequest Get(PitSquad mySquad, PitSquad target)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            // No target is encoded as int.MinValue, the same marker
            // SetSquadStateFollowTargetCommand uses.
            _cache.TargetId = target == null ? int.MinValue : target.Id;
            return _cache;
        }
    }
}
