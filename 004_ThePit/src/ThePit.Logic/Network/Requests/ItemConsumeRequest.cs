/*
 * Asks the server to use a consumable item, optionally on a target object, sent as two ints: the
 * item id, then the target id.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests {
    public class ItemConsumeRequest : ClientRequest {

        public int ItemId;
        public int TargetId;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestItemConsume; } }

		protected override int GetCacheBufferSize() {
			return 8; // 4 + 4
		}

		public override void Serialize(IBinaryBuffer data) {

            data.Write(this.ItemId);
            data.Write(this.TargetId);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.ItemId = data.GetInt();
            this.TargetId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        public static ItemConsumeRequest Get(ConsumableItem item, PitObject target) {
            var cache = _cache;
            cache.Cache = null;

            cache.ItemId = item.Id;
            // A null target is sent as Int32.MinValue (-2,147,483,648), so the target slot is
            // always filled. The item itself must be non-null, since its Id is read.
            cache.TargetId = (target == null) ? Int32.MinValue : target.Id;
            
            return cache;
        }
        private static readonly ItemConsumeRequest _cache = new ItemConsumeRequest();
    }
}
