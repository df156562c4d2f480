/*
 * Holds a guild's stored statistics: member, relic and treasure counts plus one count per guild
 * hall room kind, on top of the fields DbStatsShared provides. Clone builds a fresh instance and
 * fills it through CopyFrom, so CopyFrom is the one place these fields are copied; a property
 * added here but not to CopyFrom is lost by Clone.
 */
namespace ThePit.Logic.Guilds
{
    public class DbGuildStats : DbStatsShared<DbGuildStats>
    {
        public int MemberCount { get; set; }
        public int RelicCount { get; set; }
        public int TreasureCount { get; set; }
        public int GuildHallCountBarracks { get; set; }
        public int GuildHallCountCorridor { get; set; }
        public int GuildHallCountEntrance { get; set; }
        public int GuildHallCountReliquary { get; set; }
        public int GuildHallCountForge { get; set; }
        public int GuildHallCountLibrary { get; set; }
        public int GuildHallCountGallery { get; set; }
        public int GuildHallCountCasino { get; set; }
        public int GuildHallCountArena { get; set; }
        public int GuildHallCountPrison { get; set; }
        public int GuildHallCountShrine { get; set; }
        public int GuildHallCountGauntlet { get; set; }
        public int GuildHallCountVault { get; set; }

        /// <summary>
        /// Returns a separate instance; the fields declared here are ints, so changing the copy's
        /// counts leaves this one untouched.
        /// </summary>
        public DbGuildStats Clone()
        {
            var item = new DbGuildStats();
            item.CopyFrom(this);
            return item;
        }

        public override void CopyFrom(DbGuildStats other)
        {
            // Base fields are copied first, then the guild-only counts; without this call the
            // shared statistics would keep their old values.
            base.CopyFrom(other);

            this.MemberCount = other.MemberCount;
            this.RelicCount = other.RelicCount;
            this.TreasureCount = other.TreasureCount;
            this.GuildHallCountBarracks = other.GuildHallCountBarracks;
            this.GuildHallCountCorridor = other.GuildHallCountCorridor;
            this.GuildHallCountEntrance = other.GuildHallCountEntrance;
            this.GuildHallCountReliquary = other.GuildHallCountReliquary;
            this.GuildHallCountForge = other.GuildHallCountForge;
            this.GuildHallCountLibrary = other.GuildHallCountLibrary;
            this.GuildHallCountGallery = other.GuildHallCountGallery;
            this.GuildHallCountCasino = other.GuildHallCountCasino;
            this.GuildHallCountArena = other.GuildHallCountArena;
            this.GuildHallCountPrison = other.GuildHallCountPrison;
            this.GuildHallCountShrine = other.GuildHallCountShrine;
            this.GuildHallCountGauntlet = other.GuildHallCountGauntlet;
            this.GuildHallCountVault = other.GuildHallCountVault;
        }
    }
}
