/*
 * A client request to set the rarity of a fighter by id. It is sent as an int followed by a rarity
 * byte, and Execute passes it to the server. Get refills one shared static instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class SuperFighterModRarityRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestSuperFighterModRarity; } }
        protected override int GetCacheBufferSize()
        {
            // 5 bytes.
            return 4 + 1; // int + byte
        }

        public int FighterId;
        public RarityType Rarity;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            // Sent as one byte, so RarityType values must fit in 0 to 255 to survive the round
            // trip.
            data.Write((byte)Rarity);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.FighterId = data.GetInt();
            this.Rarity = (RarityType)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly SuperFighterModRarityRequest _cache = new SuperFighterModRarityRequest();
        public static SuperFighterModRarityRequest Get(PitFighter fighter, RarityType rarity)
        {
            // A shared instance, so a second Get replaces both fields of the first result.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Rarity = rarity;
            return _cache;
        }
    }
}
