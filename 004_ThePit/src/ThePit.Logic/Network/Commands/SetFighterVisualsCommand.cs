/*
 * Copies a fighter's appearance settings from a FighterVisuals onto the wire and back onto the
 * client's copy of that fighter. Set gathers the values, and Serialize writes FighterId followed
 * by eleven one-byte values, with enums narrowed to byte. Deserialize reads them in the same
 * order, and Execute overwrites every visual field of the fighter found by FighterId. No event is
 * raised, so the change is applied silently.
 */
#region Using

using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetFighterVisualsCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetFighterVisuals; } }

        protected override int GetCacheBufferSize()
        {
            // This is 4 bytes for FighterId plus one byte for each of the eleven other values, 15
            // bytes in all. It counts each bool as a single byte.
            return 4
                + 1
            + 1
            + 1
            + 1
            + 1
            + 1
            + 1
            + 1
            + 1
            + 1
            + 1;
        }

        #endregion

        #region Data

        public int FighterId;

        public RaceType Race;

        public SexType Sex;

        public bool ShowHelm;

        public bool ShowVanity;

        public byte SkinColor;

        public byte HairColor;

        public byte HairType;

        public byte PortraitVersion;

        public FighterPortraitPedestal Pedestal;

        public byte Pose;

        public byte PortraitBackground;

        #endregion

        #region Setup

        public void Set(FighterVisuals value)
        {
            // Cache is dropped since every field below is replaced.
            Cache = null;

            this.FighterId = value.Fighter.Id;
            this.Race = value.Race;
            this.Sex = value.Sex;
            this.ShowHelm = value.ShowHelm;
            this.ShowVanity = value.ShowVanity;
            this.SkinColor = value.SkinColor;
            this.HairColor = value.HairColor;
            this.HairType = value.HairType;
            this.PortraitVersion = value.PortraitVersion;
            this.Pedestal = value.Pedestal;
            this.Pose = value.Pose;
            this.PortraitBackground = value.PortraitBackground;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(FighterId);
            // Race, Sex and Pedestal each travel as one byte, so their enum values must fit in 0
            // to 255. A larger value would be cut down by the cast.
            data.Write((byte)this.Race);
            data.Write((byte)this.Sex);
            data.Write(this.ShowHelm);
            data.Write(this.ShowVanity);
            data.Write(this.SkinColor);
            data.Write(this.HairColor);
            data.Write(this.HairType);
            data.Write(this.PortraitVersion);
            data.Write((byte)this.Pedestal);
            data.Write(this.Pose);
            data.Write(this.PortraitBackground);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.FighterId = data.GetInt();
            // Reads must follow Serialize's write order field for field. Swapping two lines shifts
            // every value after them.
            this.Race = (RaceType)data.GetByte();
            this.Sex = (SexType)data.GetByte();
            this.ShowHelm = data.GetBool();
            this.ShowVanity = data.GetBool();
            this.SkinColor = data.GetByte();
            this.HairColor = data.GetByte();
            this.HairType = data.GetByte();
            this.PortraitVersion = data.GetByte();
            this.Pedestal = (FighterPortraitPedestal)data.GetByte();
            this.Pose = data.GetByte();
            this.PortraitBackground = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // The result of Fighters.Get is used without a null check, so the fighter must already
            // exist on the client.
            var fighter = client.Fighters.Get(FighterId);
            var visuals = fighter.Visuals;

            visuals.Race = this.Race;
            visuals.Sex = this.Sex;
            visuals.ShowHelm = this.ShowHelm;
            visuals.ShowVanity = this.ShowVanity;
            visuals.SkinColor = this.SkinColor;
            visuals.HairColor = this.HairColor;
            visuals.HairType = this.HairType;
            visuals.PortraitVersion = this.PortraitVersion;
            visuals.Pedestal = this.Pedestal;
            visuals.Pose = this.Pose;
            visuals.PortraitBackground = this.PortraitBackground;
        }

        #endregion
    }
}
