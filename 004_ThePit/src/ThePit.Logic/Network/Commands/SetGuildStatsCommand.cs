/*
 * Sends a guild's statistics from server to client as a StatsSnapshot plus sixteen small counts,
 * one of them for each guild hall room type. Set copies a GuildStats into the snapshot and narrows
 * each count to a byte. Serialize and Deserialize move GuildId, then the snapshot, then the
 * counts, always in that order. Execute copies everything into the Stats of the guild found by
 * GuildId. The snapshot writes itself through its own Serialize method, so its bytes sit between
 * GuildId and MemberCount on the wire.
 */
#region Using

using ThePit.Logic.Battles;
using ThePit.Logic.Client;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetGuildStatsCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetGuildStats; } }


        protected override int GetCacheBufferSize()
        {
            // GuildId takes 4 bytes and the sixteen byte counts take 16, so this constant leaves
            // 32 bytes for what Snapshot.Serialize writes. Adding a count, or changing the
            // snapshot's size, means changing this number.
            return 52;
        }

        #endregion

        #region Data

        public int GuildId;

        /// <summary>
        /// The field is readonly and created once, so Set and Deserialize overwrite its contents
        /// and never replace the object.
        /// </summary>
        public readonly StatsSnapshot Snapshot = new StatsSnapshot();

        public byte MemberCount;

        public byte RelicCount;

        public byte TreasureCount;

        public byte GuildHallCountBarracks;

        public byte GuildHallCountCorridor;

        public byte GuildHallCountEntrance;

        public byte GuildHallCountReliquary;

        public byte GuildHallCountForge;

        public byte GuildHallCountLibrary;

        public byte GuildHallCountGallery;

        public byte GuildHallCountCasino;

        public byte GuildHallCountArena;

        public byte GuildHallCountPrison;

        public byte GuildHallCountShrine;

        public byte GuildHallCountGauntlet;

        public byte GuildHallCountVault;

        #endregion

        #region Setup

        public void Set(Logic.Guilds.GuildStats value)
        {
            // Cache is dropped since the snapshot and every count below are replaced.
            Cache = null;

            this.GuildId = value.Guild.Id;
            this.Snapshot.CopyFrom(value);
            // Each count is narrowed with a byte cast. In an unchecked context a count of 300
            // arrives as 44, so counts are exact only from 0 to 255.
            this.MemberCount = (byte)value.MemberCount;
            this.RelicCount = (byte)value.RelicCount;
            this.TreasureCount = (byte)value.TreasureCount;
            this.GuildHallCountBarracks = (byte)value.GuildHallCountBarracks;
            this.GuildHallCountCorridor = (byte)value.GuildHallCountCorridor;
            this.GuildHallCountEntrance = (byte)value.GuildHallCountEntrance;
            this.GuildHallCountReliquary = (byte)value.GuildHallCountReliquary;
            this.GuildHallCountForge = (byte)value.GuildHallCountForge;
            this.GuildHallCountLibrary = (byte)value.GuildHallCountLibrary;
            this.GuildHallCountGallery = (byte)value.GuildHallCountGallery;
            this.GuildHallCountCasino = (byte)value.GuildHallCountCasino;
            this.GuildHallCountArena = (byte)value.GuildHallCountArena;
            this.GuildHallCountPrison = (byte)value.GuildHallCountPrison;
            this.GuildHallCountShrine = (byte)value.GuildHallCountShrine;
            this.GuildHallCountGauntlet = (byte)value.GuildHallCountGauntlet;
            this.GuildHallCountVault = (byte)value.GuildHallCountVault;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(GuildId);
            // The snapshot goes straight after GuildId. Deserialize must read it at the same
            // point, or every count after it is misread.
            this.Snapshot.Serialize(data);
            data.Write(MemberCount);
            data.Write(RelicCount);
            data.Write(TreasureCount);
            data.Write(GuildHallCountBarracks);
            data.Write(GuildHallCountCorridor);
            data.Write(GuildHallCountEntrance);
            data.Write(GuildHallCountReliquary);
            data.Write(GuildHallCountForge);
            data.Write(GuildHallCountLibrary);
            data.Write(GuildHallCountGallery);
            data.Write(GuildHallCountCasino);
            data.Write(GuildHallCountArena);
            data.Write(GuildHallCountPrison);
            data.Write(GuildHallCountShrine);
            data.Write(GuildHallCountGauntlet);
            data.Write(GuildHallCountVault);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
            this.Snapshot.Deserialize(data);
            this.MemberCount = data.GetByte();
            this.RelicCount = data.GetByte();
            this.TreasureCount = data.GetByte();
            this.GuildHallCountBarracks = data.GetByte();
            this.GuildHallCountCorridor = data.GetByte();
            this.GuildHallCountEntrance = data.GetByte();
            this.GuildHallCountReliquary = data.GetByte();
            this.GuildHallCountForge = data.GetByte();
            this.GuildHallCountLibrary = data.GetByte();
            this.GuildHallCountGallery = data.GetByte();
            this.GuildHallCountCasino = data.GetByte();
            this.GuildHallCountArena = data.GetByte();
            this.GuildHallCountPrison = data.GetByte();
            this.GuildHallCountShrine = data.GetByte();
            this.GuildHallCountGauntlet = data.GetByte();
            this.GuildHallCountVault = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // The result of Guilds.Get is used without a null check, so the guild must already
            // exist on the client.
            var guild = client.Guilds.Get(GuildId);
            var stats = guild.Stats;

            // CopyFrom runs before the counts are assigned, so if it touched any of the same
            // values, the counts from this command are the ones that remain.
            stats.CopyFrom(this.Snapshot);
            stats.MemberCount = MemberCount;
            stats.RelicCount = RelicCount;
            stats.TreasureCount = TreasureCount;
            stats.GuildHallCountBarracks = GuildHallCountBarracks;
            stats.GuildHallCountCorridor = GuildHallCountCorridor;
            stats.GuildHallCountEntrance = GuildHallCountEntrance;
            stats.GuildHallCountReliquary = GuildHallCountReliquary;
            stats.GuildHallCountForge = GuildHallCountForge;
            stats.GuildHallCountLibrary = GuildHallCountLibrary;
            stats.GuildHallCountGallery = GuildHallCountGallery;
            stats.GuildHallCountCasino = GuildHallCountCasino;
            stats.GuildHallCountArena = GuildHallCountArena;
            stats.GuildHallCountPrison = GuildHallCountPrison;
            stats.GuildHallCountShrine = GuildHallCountShrine;
            stats.GuildHallCountGauntlet = GuildHallCountGauntlet;
            stats.GuildHallCountVault = GuildHallCountVault;
        }

        #endregion
    }
}
