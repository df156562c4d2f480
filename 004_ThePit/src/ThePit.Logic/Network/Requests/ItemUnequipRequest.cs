/*
 * Client request to take the equipment out of one slot of a fighter, sent as the fighter id and a
 * slot byte. It is handled by the server.Execute overload for this type.
 */
namespace ThePit.Logic.Network.Requests
{
    using Fighters;
    using Items;
    using NUtility.Shared.Network;

    public class ItemUnequipRequest : ClientRequest
    {
        /// <summary>
        /// One shared instance refilled by every Get call.
        /// </summary>
        private static readonly ItemUnequipRequest _cache = new ItemUnequipRequest();
        public int FighterId;
        public EquipmentSlot Slot;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestItemUnequip; }
        }

        protected override int GetCacheBufferSize()
        {
            // Five units matches one int fighter id plus the slot written as one byte.
            return 5;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write((byte)Slot);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Slot = (EquipmentSlot)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
        
        /// <summary>
        /// Only the fighter's id is kept. Holding the returned object across another Get call sees
        /// its fields replaced.
        /// </summary>
        public static ItemUnequipRequest Get(PitFighter fighter, EquipmentSlot slot)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Slot = slot;

            return _cache;
        }
    }
}
