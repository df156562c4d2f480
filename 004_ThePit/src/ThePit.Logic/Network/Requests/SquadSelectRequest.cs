/*
 * Asks the server to select a squad, identified by its id. On the server, Execute passes the
 * request to the matching IPitServer.Execute overload.
 */
using NUtility.Shared.Network;
using System.Net.Sockets;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadSelectRequest : ClientRequest
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestSelectSquad; }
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
        /// Get writes the squad id into this one shared instance and clears Cache, so each result
        /// must be sent before the next call.
        /// </summary>
        private static readonly SquadSelectRequest _cache = new SquadSelectRequest();
        public static SquadSelectRequest Get(PitSquad squad)
        {
            _cache.Cache = null;
            _cache.SquadId = squad.Id;
            return _cache;
        }
    }
}
