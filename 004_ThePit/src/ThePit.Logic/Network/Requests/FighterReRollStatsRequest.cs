/*
 * Carries the id of a fighter whose stats are to be rolled again, serialized as a single int and
 * passed to the server's overload for this type.
 */
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterReRollStatsRequest : ClientRequest
    {
        private static readonly FighterReRollStatsRequest _cache = new FighterReRollStatsRequest();

        /// <summary>
        /// Copies only fighter.Id into the shared static instance, so a null fighter throws
        /// NullReferenceException. The same object comes back from every call.
        /// </summary>
        public static FighterReRollStatsRequest Get(PitFighter fighter)
        {
            _cache.Cache = null;

            _cache.FighterId = fighter.Id;

            return _cache;
        }

        public int FighterId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestFighterReRollStats; }
        }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(FighterId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            FighterId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
