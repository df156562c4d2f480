/*
 * Sends a promo code string to the server; the string is the whole payload, written by Serialize
 * and read back by Deserialize.
 */
using System.Text;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests {
	public class SubmitPromoCodeRequest : ClientRequest {

		public string PromoCode;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestSubmitPromoCode; } }

		protected override int GetCacheBufferSize() {
			// Adds 1 byte to the code's character count; with a null PromoCode, reading Length
			// throws.
			return 1 + this.PromoCode.Length;
		}

		public override void Serialize(IBinaryBuffer data) {

			data.Write(this.PromoCode);
		}

		public override void Deserialize(IBinaryBuffer data) {

			this.PromoCode = data.GetString();
		}

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Stores the code in the shared static instance after clearing Cache.
        /// </summary>
        public static SubmitPromoCodeRequest Get(string promoCode) {
            var cache = _cache;
            cache.Cache = null;

            cache.PromoCode = promoCode;
            
            return cache;
        }
        private static readonly SubmitPromoCodeRequest _cache = new SubmitPromoCodeRequest();
    }
}
