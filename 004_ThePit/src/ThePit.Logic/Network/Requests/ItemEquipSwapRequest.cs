/*
 * A client request to put an item into a given equipment slot on a fighter. It is serialized as
 * item id, fighter id and slot byte, in the same order Deserialize reads them back. Get fills and
 * returns one shared static instance, and Execute hands the request to the server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class ItemEquipSwapRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestItemEquipSwap; } }
        protected override int GetCacheBufferSize()
        {
            // 9 bytes in total.
            return 4 + 4 + 1; // int + int + byte
        }

        public int ItemId;
        public int FighterId;
        public EquipmentSlot Slot;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ItemId);
            data.Write(FighterId);
            // The slot is sent as one byte, so any EquipmentSlot value above 255 would be cut
            // down.
            data.Write((byte)Slot);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.ItemId = data.GetInt();
            this.FighterId = data.GetInt();
            this.Slot = (EquipmentSlot)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// One instance is shared by every Get call.
        /// </summary>
        private static readonly ItemEquipSwapRequest _cache = new ItemEquipSwapRequest();
        public static ItemEquipSwapRequest Get(PitFighter fighter, EquipmentItem item, EquipmentSlot slot)
        {
            // The same object comes back each time, so a caller must finish with the returned
            // request before calling Get again, or its values are overwritten.
            _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.FighterId = fighter.Id;
            _cache.Slot = slot;
            return _cache;
        }
    }
}
