/*
 * Asks the server for details of one squad, identified only by its id. On the server, Execute
 * passes the request to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class InspectSquadRequest : ClientRequest
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestInspectSquad; }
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
        /// Get overwrites SquadId on a single shared instance and clears Cache, so each result must
        /// be sent before the next call.
        /// </summary>
        private static readonly InspectSquadRequest _cache = new InspectSquadRequest();
        public static InspectSquadRequest Get(PitSquad squad)
        {
            _cache.Cache = null;
            _cache.SquadId = squad.Id;
            return _cache;
        }
    }
}
