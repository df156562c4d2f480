/*
 * A client request that sets a player's fighter cap and item cap. It is sent as three ints in a
 * fixed order, player id, fighters and items, and Deserialize reads them in the same order. Get
 * refills one shared static instance, and Execute passes it to the server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    /// <summary>
    /// A request to set the fighter and item caps for a player.
    /// </summary>
    public class SuperSetCapsRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestSuperSetCaps; } }
        protected override int GetCacheBufferSize()
        {
            // Three 4-byte ints.
            return 12; // PlayerId + NumFighters + NumItems
        }

        public int PlayerId;
        public int Fighters;
        public int Items;

        /// <summary>
        /// The write order here must match the read order in Deserialize, or the caps would be
        /// swapped.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Fighters);
            data.Write(Items);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.Fighters = data.GetInt();
            this.Items = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly SuperSetCapsRequest _cache = new SuperSetCapsRequest();
        public static SuperSetCapsRequest Get(PitPlayer player, int fighters, int items)
        {
            // A shared instance, so the caller must use the result before the next Get.
            _cache.Cache = null;
            _cache.PlayerId = player.Id;
            _cache.Fighters = fighters;
            _cache.Items = items;
            return _cache;
        }
    }
}
