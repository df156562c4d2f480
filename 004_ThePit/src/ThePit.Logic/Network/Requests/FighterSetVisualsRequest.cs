/*
 * Sends a fighter's chosen look: skin and hair color, hair type, pedestal, pose and portrait
 * background, each one byte after the 4-byte fighter id. Serialize and Deserialize must keep the
 * same field order, since the stream carries no field tags.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests {
    public class FighterSetVisualsRequest : ClientRequest {

        public int FighterId;
        public byte SkinColor;
        public byte HairColor;
        public byte HairType;
        public FighterPortraitPedestal Pedestal;
        public byte Pose;
        public byte PortraitBackground;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestFighterSetVisuals; } }

        protected override int GetCacheBufferSize() {
            // 10 = 4 bytes of fighter id plus six single-byte fields.
            return 10;
        }

        public override void Serialize(IBinaryBuffer data) {

            data.Write(this.FighterId);
            data.Write(this.SkinColor);
            data.Write(this.HairColor);
            data.Write(this.HairType);

            // The pedestal enum goes out as one byte, so only its low 8 bits travel. Deserialize
            // turns any received byte back into a FighterPortraitPedestal, whether or not it names
            // a member.
            data.Write((byte)this.Pedestal);
            data.Write(this.Pose);
            data.Write(this.PortraitBackground);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.FighterId = data.GetInt();
            this.SkinColor = data.GetByte();
            this.HairColor = data.GetByte();
            this.HairType = data.GetByte();

            this.Pedestal = (FighterPortraitPedestal)data.GetByte();
            this.Pose = data.GetByte();
            this.PortraitBackground = data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Copies the arguments into the shared static instance after clearing Cache; the fighter
        /// is read only for its Id.
        /// </summary>
        public static FighterSetVisualsRequest Get(PitFighter fighter, byte skinColor, byte hairColor, byte hairType, FighterPortraitPedestal pedestal, byte pose, byte portraitBackground) {
            var cache = _cache;
            cache.Cache = null;

            cache.FighterId = fighter.Id;
            cache.SkinColor = skinColor;
            cache.HairColor = hairColor;
            cache.HairType = hairType;

            cache.Pedestal = pedestal;
            cache.Pose = pose;
            cache.PortraitBackground = portraitBackground;

            return cache;
        }
        private static readonly FighterSetVisualsRequest _cache = new FighterSetVisualsRequest();
    }
}
