/*
 * Asks the server to toggle a fighter's vanity setting. It sends one int fighter id and goes to
 * the server's Execute overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterToggleVanityRequest : ClientRequest
    {
        public int FighterId;

        public override byte TypeIdentityByte => PitRequestType.RequestFighterToggleVanity;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Passing this, typed as FighterToggleVanityRequest, selects the server overload for
            // this request at compile time.
            server.Execute(session, this);
        }

        /// <summary>
        /// A single instance serves every Get call; each call resets Cache and replaces FighterId
        /// on it.
        /// </summary>
        private static readonly FighterToggleVanityRequest _cache = new FighterToggleVanityRequest();

        public static FighterToggleVanityRequest Get(PitFighter fighter)
        {
            _cache.Cache = null;

            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
