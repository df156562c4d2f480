/*
 * Asks the server to put a squad on guard, identified by its id. On the server, Execute passes the
 * request to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadGuardRequest : ClientRequest
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestSquadGuard; }
        }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Get writes the squad id into this one shared instance and clears Cache, so a result must
        /// be sent before the next call.
        /// </summary>
        private static readonly SquadGuardRequest _cache = new SquadGuardRequest();
        public static SquadGuardRequest Get(PitSquad mySquad)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
