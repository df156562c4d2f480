/*
 * Uploads a fighter portrait as raw image bytes. Serialize writes the fighter id, then the byte
 * array. Deserialize reads them back and throws unless the payload holds 1000 to 20000 bytes and
 * starts with JPEG marker bytes.
 */
using System;
using NUtility.Shared.Network;
using System.Text;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests {
    public class FighterSetPortraitRequest : ClientRequest {

        public int FighterId;
        public byte[] Data;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestFighterSetPortrait; } }

        protected override int GetCacheBufferSize() {
            return 8 + this.Data.Length;
        }

        public override void Serialize(IBinaryBuffer data) {

            data.Write(this.FighterId);
            data.Write(this.Data);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.FighterId = data.GetInt();
            this.Data = data.GetBytes();

            // Length is checked first, which also guarantees the four bytes HasJpegHeader reads.
            // For example, 999 or 20001 bytes throw, while 1000 and 20000 pass.
            if (this.Data.Length < 1000 || this.Data.Length > 20000) {
                throw new Exception("Bad jpeg data size");
            }

            if (!HasJpegHeader(this.Data)) {
                throw new Exception("Bad jpeg headers");
            }
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        public static FighterSetPortraitRequest Get(PitFighter fighter, byte[] data) {
            var cache = _cache;
            cache.Cache = null;

            cache.FighterId = fighter.Id;
            cache.Data = data;
                
            return cache;
        }

        private static bool HasJpegHeader(byte[] data) {

            using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data))) {

                var soi = reader.ReadUInt16();
                var ext = reader.ReadUInt16();

                // BinaryReader reads little-endian, so bytes FF D8 give 0xD8FF, the JPEG
                // start-of-image marker. The mask then demands FF followed by a byte of E0 or
                // higher, such as FF E0 or FF E1.
                return (soi == 0xD8FF) && ((ext & 0xE0FF) == 0xE0FF);
            }
        }

        private static readonly FighterSetPortraitRequest _cache = new FighterSetPortraitRequest();
    }
}
