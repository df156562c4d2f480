/*
 * Holds game-wide values for the logic layer: message text, lookup arrays of enum members, fixed
 * length and count limits, and the process-wide server id. The enum arrays are static readonly
 * fields, filled once when the class is first touched. Most come from EnumUtil.GetValues with the
 * enum's NULL member passed in. The two trinket arrays and the two stat-rank arrays are then
 * narrowed further by extension predicates. ServerId must be assigned before anything reads it,
 * since its getter throws while unset.
 */
using System;
using System.Linq;
using NUtility.Shared;
using ThePit.Logic.Battles;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic {
	public static class PitConstants {

		/// <summary>
		/// This is static readonly rather than const, so assemblies that reference it read 55 at
		/// run time instead of copying the value in when they compile.
		/// </summary>
		public static readonly short SERVER_NETWORK_VERSION = 55;
		/// <summary>
		/// The level 5 in this text is a literal joined into the string, not taken from any
		/// constant here.
		/// </summary>
		public static readonly string NoPvPMsg = "Player vs Player combat is not allowed here!\n(Level " + 5 + "+ Maps Only)";
		/// <summary>
		/// MAX_FIGHTER_LEVEL is a const, so this concatenation reads 20 even though that field is
		/// declared further down; the text begins with Fighters must be Level 20.
		/// </summary>
		public static readonly string ASCEND_WARNING = "Fighters must be Level " + MAX_FIGHTER_LEVEL + " to ascend!\nAll levels will be lost!\nAscend adds +1 Fighter Rarity Rank, +10 Max Health,\nand all non-resist stats are increased by +0.1";
        public static readonly string HARDCORE_WARNING = "Hardcore fighters LOSE one LEVEL on death!\nHardcore fighters LOSE one ITEM on death!\nHardcore fighters GAIN bonus Xp and Luck!\nStaff cannot replace ANYTHING lost for ANY reason!" + "\n!! YOU PLAY HARDCORE FIGHTERS AT YOUR OWN RISK !!";

        public static readonly WeaponType[] WeaponTypes = EnumUtil.GetValues<WeaponType>(WeaponType.NULL).ToArray();
		public static readonly ArmorType[] ArmorTypes = EnumUtil.GetValues<ArmorType>(ArmorType.NULL).ToArray();
		/// <summary>
		/// StandardTrinkets and PetTrinkets filter the same member list with IsStandard and IsPet.
		/// A member matching neither predicate lands in neither array, and one matching both lands
		/// in both.
		/// </summary>
		public static readonly TrinketType[] StandardTrinkets = EnumUtil.GetValues<TrinketType>(TrinketType.NULL).Where(o => o.IsStandard()).ToArray();
		public static readonly TrinketType[] PetTrinkets = EnumUtil.GetValues<TrinketType>(TrinketType.NULL).Where(o => o.IsPet()).ToArray();
        
		public static readonly FighterType[] FighterTypes = EnumUtil.GetValues<FighterType>(FighterType.NULL).ToArray();
		public static readonly FighterAction[] FighterActions = EnumUtil.GetValues<FighterAction>(FighterAction.NULL).ToArray();

		public static readonly Direction[] Directions = EnumUtil.GetValues<Direction>(Direction.NULL).ToArray();
		/// <summary>
		/// Only the four cardinal members, in N, S, E, W order, unlike Directions, which takes
		/// every member EnumUtil returns.
		/// </summary>
		public static readonly Direction[] QuadDirections = new[] {
			Direction.N, Direction.S, Direction.E, Direction.W
		};

		public static readonly RarityType[] RarityTypes = EnumUtil.GetValues<RarityType>(RarityType.NULL).ToArray();
		public static readonly RaceType[] RaceTypes = EnumUtil.GetValues<RaceType>(RaceType.NULL).ToArray();
		
		public static readonly StatType[] StatTypes = EnumUtil.GetValues<StatType>(StatType.NULL).ToArray();
		public static readonly MapType[] MapTypes = EnumUtil.GetValues<MapType>(MapType.NULL).ToArray();
		public static readonly MapWeather[] MapWeathers = EnumUtil.GetValues<MapWeather>(MapWeather.NULL).ToArray();
		public static readonly DamageType[] DamageTypes = EnumUtil.GetValues<DamageType>(DamageType.NULL).ToArray();

		public static readonly EnchantType[] EnchantTypes = EnumUtil.GetValues<EnchantType>(EnchantType.NULL).ToArray();
		public static readonly ItemCategory[] ItemCategories = EnumUtil.GetValues<ItemCategory>(ItemCategory.NULL).ToArray();
        public static readonly ConsumableType[] ConsumableTypes = EnumUtil.GetValues<ConsumableType>(ConsumableType.NULL).ToArray();

        public static readonly GuildRankType[] GuildRanks = EnumUtil.GetValues<GuildRankType>(GuildRankType.NULL).ToArray();

        /// <summary>
        /// No NULL argument is passed here, as also for RankTimeTypes and the two StatRankType
        /// arrays below.
        /// </summary>
        public static readonly ChatFilterType[] ChatFilters = EnumUtil.GetValues<ChatFilterType>().ToArray();
        public static readonly DireFaction[] Factions = EnumUtil.GetValues<DireFaction>(DireFaction.NULL).ToArray();
        
        /// <summary>
        /// Thirteen guild hall map kinds, listed by hand rather than filtered from MapTypes.
        /// </summary>
        public static readonly MapType[] GuildHallMapTypes = new[] { MapType.GuildHallBarracks, MapType.GuildHallCorridor,MapType.GuildHallEntrance, MapType.GuildHallReliquary,
                                                                  MapType.GuildHallForge, MapType.GuildHallLibrary, MapType.GuildHallGallery, MapType.GuildHallCasino,
                                                                  MapType.GuildHallArena, MapType.GuildHallPrison, MapType.GuildHallShrine, MapType.GuildHallGauntlet,
                                                                  MapType.GuildHallVault
        };

        /// <summary>
        /// Eight stats, split by hand from the six in ResistStats; a StatType member listed in
        /// neither array appears in neither list.
        /// </summary>
        public static readonly StatType[] NonResistStats = new[] { StatType.MaxHealth, StatType.Luck,
                                                        StatType.Defense, StatType.Magic, StatType.Attack, StatType.Aim,
                                                        StatType.Deflect, StatType.Evasion
                                                  };
        public static readonly StatType[] ResistStats = new[] { StatType.LightningResist, StatType.FireResist, StatType.FrostResist,
                                                StatType.PoisonResist, StatType.DiseaseResist, StatType.HolyResist
                                              };

        public static readonly RankTimeType[] RankTimeTypes = EnumUtil.GetValues<RankTimeType>().ToArray();
        /// <summary>
        /// PlayerStatRankTypes and GuildStatRankTypes filter the same members with IsPlayerType and
        /// IsGuildType, so a member passing both appears in both arrays.
        /// </summary>
        public static readonly StatRankType[] PlayerStatRankTypes = EnumUtil.GetValues<StatRankType>().Where(o => o.IsPlayerType()).ToArray();
        public static readonly StatRankType[] GuildStatRankTypes = EnumUtil.GetValues<StatRankType>().Where(o => o.IsGuildType()).ToArray();

        public const float GRAZE_ROLL = 10;

        public const int MAX_FIGHTER_LEVEL = 20;
        public const int MAX_DUNGEON_LEVEL = 30;

        /// <summary>
        /// Same value as MAX_FIGHTER_LEVEL, 20.0, typed as double so division by it stays in
        /// floating point: 10 / MAX_FIGHTER_LEVEL is 0, but 10 / MAX_FIGHTER_LEVEL_AS_DOUBLE is
        /// 0.5.
        /// </summary>
        public const double MAX_FIGHTER_LEVEL_AS_DOUBLE = MAX_FIGHTER_LEVEL;

        public const int FIGHTER_NAME_MAX_LENGTH = 22;
        public const int ITEM_NAME_MAX_LENGTH = 20;
        public const int GUILD_NAME_MAX_LENGTH = 16;
        public const int GUILD_MOTD_MAX_LENGTH = 220;
        public const int CHAT_LINE_MAX_LENGTH = 200;
        public const int DUNGEON_NAME_MAX_LENGTH = 20;
        
        public const int PLAYER_TITLE_MAX_LENGTH = 22;
        public const int MAP_NAME_MAX_LENGTH = 26;
        public const int GUILD_MEMBER_MAX = 85;
        public const int GUILD_MEMBER_CAP_MIN = 15;
		public const int GUILD_MEMBER_CAP_PER_BARRACKS = 10;
        public const int MAX_SQUADS_PER_PLAYER = 5;

        public const int REGION_NAME_MAX_LENGTH = 26;
        
        public const int MAIL_MAX_BODY_LENGTH = 500;
        public const int MAIL_MAX_SUBJECT_LENGTH = 26;

        public const int SILVERS_MAX_AMT = 9999999;
        public const int CHAT_HISTORY_LINES_MAX = 75;

        public const int GUARDS_PER_NODE_DEFAULT = 4;

        public const string EmailHelp = "\nWrite to support@game.example for help!";

        /// <summary>
        /// int.MinValue marks the id as unset; ServerId throws until a setter call stores some
        /// other value.
        /// </summary>
        private static int _serverId = int.MinValue;
        public static int ServerId {
            get {
                if (_serverId == int.MinValue) {
                    throw new Exception("ServerId has not been set");
                }
                return _serverId;
            }
            // Any value is accepted, including int.MinValue, which puts the property back into its
            // unset, throwing state.
            set {
                _serverId = value;
            }
        }

        public const float BASE_MAX_HEALTH = 2600;
        public const float MAX_HEALTH_PER_LVL = 130;
	}
}
