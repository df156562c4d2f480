/*
 * Keeps a guild's counters, namely members, relics, treasures and the number of each guild hall
 * room, in a replaceable database object. Guarded setters call OnChanged only when a value really
 * changes. Two sums are derived from the room counts, and a lookup maps a map type to its room
 * count. When sent, the owning guild gets the same session and tested set, and one reused command
 * is refilled from the current values.
 */
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Network.Commands;
using NUtility.Shared.Network;

namespace ThePit.Logic.Guilds
{
    public class GuildStats : PitStats
    {
        #region Public Fields

        public readonly PitGuild Guild;

        /// <summary>
        /// Backing store for every count property; assigning a new object, or writing its fields
        /// directly, bypasses the setters and so calls no OnChanged.
        /// </summary>
        public DbGuildStats DbObj = new DbGuildStats();

        #endregion

        #region Private Fields

        private SetGuildStatsCommand _command;

        #endregion

        #region Public Properties

        /// <summary>
        /// Sums eleven room kinds and leaves out Corridor and Entrance, which
        /// GuildHallRoomCountTotal includes: with 2 barracks, 3 corridors, 1 entrance and 1 forge,
        /// Level is 3 and the total is 7.
        /// </summary>
        public int Level
        {
            get
            {
                return GuildHallCountBarracks + GuildHallCountReliquary + GuildHallCountForge + GuildHallCountLibrary +
                    GuildHallCountGallery + GuildHallCountCasino + GuildHallCountArena + GuildHallCountPrison +
                    GuildHallCountShrine + GuildHallCountGauntlet + GuildHallCountVault;
            }
        }

        public int MemberCount { get { return DbObj.MemberCount; } set { if (DbObj.MemberCount == value) return; DbObj.MemberCount = value; OnChanged(); } }

        public int RelicCount { get { return DbObj.RelicCount; } set { if (DbObj.RelicCount == value) return; DbObj.RelicCount = value; OnChanged(); } }

        public int TreasureCount { get { return DbObj.TreasureCount; } set { if (DbObj.TreasureCount == value) return; DbObj.TreasureCount = value; OnChanged(); } }

        /// <summary>
        /// Counts all thirteen room kinds, the same set that GetGuildHallRoomCount can return.
        /// </summary>
        public int GuildHallRoomCountTotal
        {
            get
            {
                return GuildHallCountBarracks +
                    GuildHallCountCorridor +
                    GuildHallCountEntrance +
                    GuildHallCountReliquary +
                    GuildHallCountForge +
                    GuildHallCountLibrary +
                    GuildHallCountGallery +
                    GuildHallCountCasino +
                    GuildHallCountArena +
                    GuildHallCountPrison +
                    GuildHallCountShrine +
                    GuildHallCountGauntlet +
                    GuildHallCountVault;
            }
        }

        /// <summary>
        /// Each count setter returns early on an equal value, so re-assigning the same count raises
        /// no change.
        /// </summary>
        public int GuildHallCountBarracks { get { return DbObj.GuildHallCountBarracks; } set { if (DbObj.GuildHallCountBarracks == value) return; DbObj.GuildHallCountBarracks = value; OnChanged(); } }

        public int GuildHallCountCorridor { get { return DbObj.GuildHallCountCorridor; } set { if (DbObj.GuildHallCountCorridor == value) return; DbObj.GuildHallCountCorridor = value; OnChanged(); } }

        public int GuildHallCountEntrance { get { return DbObj.GuildHallCountEntrance; } set { if (DbObj.GuildHallCountEntrance == value) return; DbObj.GuildHallCountEntrance = value; OnChanged(); } }

        public int GuildHallCountReliquary { get { return DbObj.GuildHallCountReliquary; } set { if (DbObj.GuildHallCountReliquary == value) return; DbObj.GuildHallCountReliquary = value; OnChanged(); } }

        public int GuildHallCountForge { get { return DbObj.GuildHallCountForge; } set { if (DbObj.GuildHallCountForge == value) return; DbObj.GuildHallCountForge = value; OnChanged(); } }

        public int GuildHallCountLibrary { get { return DbObj.GuildHallCountLibrary; } set { if (DbObj.GuildHallCountLibrary == value) return; DbObj.GuildHallCountLibrary = value; OnChanged(); } }

        public int GuildHallCountGallery { get { return DbObj.GuildHallCountGallery; } set { if (DbObj.GuildHallCountGallery == value) return; DbObj.GuildHallCountGallery = value; OnChanged(); } }

        public int GuildHallCountCasino { get { return DbObj.GuildHallCountCasino; } set { if (DbObj.GuildHallCountCasino == value) return; DbObj.GuildHallCountCasino = value; OnChanged(); } }

        public int GuildHallCountArena { get { return DbObj.GuildHallCountArena; } set { if (DbObj.GuildHallCountArena == value) return; DbObj.GuildHallCountArena = value; OnChanged(); } }

        public int GuildHallCountPrison { get { return DbObj.GuildHallCountPrison; } set { if (DbObj.GuildHallCountPrison == value) return; DbObj.GuildHallCountPrison = value; OnChanged(); } }

        public int GuildHallCountShrine { get { return DbObj.GuildHallCountShrine; } set { if (DbObj.GuildHallCountShrine == value) return; DbObj.GuildHallCountShrine = value; OnChanged(); } }

        public int GuildHallCountGauntlet { get { return DbObj.GuildHallCountGauntlet; } set { if (DbObj.GuildHallCountGauntlet == value) return; DbObj.GuildHallCountGauntlet = value; OnChanged(); } }

        public int GuildHallCountVault { get { return DbObj.GuildHallCountVault; } set { if (DbObj.GuildHallCountVault == value) return; DbObj.GuildHallCountVault = value; OnChanged(); } }

        #endregion

        #region Ctor

        public GuildStats(PitGuild guild)
        {
            Guild = guild;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Map types outside the thirteen guild hall rooms give 0 rather than an error.
        /// </summary>
        public int GetGuildHallRoomCount(MapType map)
        {
            switch (map)
            {
                case MapType.GuildHallBarracks: return GuildHallCountBarracks;
                case MapType.GuildHallCorridor: return GuildHallCountCorridor;
                case MapType.GuildHallEntrance: return GuildHallCountEntrance;
                case MapType.GuildHallReliquary: return GuildHallCountReliquary;
                case MapType.GuildHallForge: return GuildHallCountForge;
                case MapType.GuildHallLibrary: return GuildHallCountLibrary;
                case MapType.GuildHallGallery: return GuildHallCountGallery;
                case MapType.GuildHallCasino: return GuildHallCountCasino;
                case MapType.GuildHallArena: return GuildHallCountArena;
                case MapType.GuildHallPrison: return GuildHallCountPrison;
                case MapType.GuildHallShrine: return GuildHallCountShrine;
                case MapType.GuildHallGauntlet: return GuildHallCountGauntlet;
                case MapType.GuildHallVault: return GuildHallCountVault;
                default:
                    return 0;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The pre-send hook passes the owning guild the same session and tested set.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Guild.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            //Nothing
        }

        /// <summary>
        /// Reuses one command instance, refilled with this object's values on each call.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetGuildStatsCommand();

            _command.Set(this);

            return _command;
        }

        #endregion
    }
}
