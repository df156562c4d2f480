/*
 * A client request to cancel a squad's current action, identified by squad id. It serializes one
 * int, and Execute passes it to the server. Get reuses a single static instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadCancelActionRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestSquadCancelAction; } }
        protected override int GetCacheBufferSize()
        {
            // The squad id is the only field.
            return 4; // int
        }

        public int SquadId;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
        private static readonly SquadCancelActionRequest _cache = new SquadCancelActionRequest();
        public static SquadCancelActionRequest Get(PitSquad mySquad)
        {
            // The returned object is shared, so a second Get overwrites the id of the first.
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
