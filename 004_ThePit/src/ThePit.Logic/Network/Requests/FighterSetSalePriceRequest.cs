/*
 * Asks the server to set a sale price for a fighter. The fighter id and the price both travel as
 * ints, and the request goes to the server's Execute overload for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterSetSalePriceRequest : ClientRequest
    {
        public int FighterId;
        public int Price;

        public override byte TypeIdentityByte => PitRequestType.RequestFighterSetSalePrice;

        protected override int GetCacheBufferSize()
        {
            // FighterId and Price, four bytes each.
            return 4 + 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(Price);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // Reads follow the write order: id first, then price.
            FighterId = data.GetInt();
            Price = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// One shared instance: each Get call resets Cache and overwrites both fields, so a
        /// reference returned earlier changes with it.
        /// </summary>
        private static readonly FighterSetSalePriceRequest _cache = new FighterSetSalePriceRequest();

        public static FighterSetSalePriceRequest Get(PitFighter fighter, int price)
        {
            _cache.Cache = null;

            _cache.FighterId = fighter.Id;
            _cache.Price = price;
            return _cache;
        }
    }
}
