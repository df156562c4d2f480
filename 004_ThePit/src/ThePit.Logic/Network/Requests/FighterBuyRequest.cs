/*
 * Client request to buy a fighter, sending its id and the price the client saw. The server handles
 * it through its server.Execute overload for this type.
 */
namespace ThePit.Logic.Network.Requests
{
    using Fighters;
    using NUtility.Shared.Network;

    public class FighterBuyRequest : ClientRequest
    {
        /// <summary>
        /// A single reused instance, overwritten by each Get call.
        /// </summary>
        private static readonly FighterBuyRequest _cache = new FighterBuyRequest();

        public int FighterId;
        public int Price;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestFighterBuy; }
        }

        protected override int GetCacheBufferSize()
        {
            // Matches the two int fields that Serialize writes.
            return 8;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(Price);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Price = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// The price is read from fighter.SalePrice when Get is called. A sale price that changes
        /// later is not picked up by a request already built.
        /// </summary>
        public static FighterBuyRequest Get(PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Price = fighter.SalePrice;

            return _cache;
        }
    }
}
