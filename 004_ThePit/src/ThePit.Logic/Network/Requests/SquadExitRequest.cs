/*
 * Asks the server to take a squad out, identified by its id. On the server, Execute passes the
 * request to the matching IPitServer.Execute overload.
 */
using System.Net.Sockets;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadExitRequest : ClientRequest
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestSquadExit; }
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
        /// Get writes the squad id into this shared instance and clears Cache, so each call
        /// replaces the previous request.
        /// </summary>
        private static readonly SquadExitRequest _cache = new SquadExitRequest();
        public static SquadExitRequest Get(PitSquad mySquad)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
