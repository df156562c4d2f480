/*
 * Groups small extension helpers: chat-filter flags, operations on the eight core values of
 * IPitStats, faction names and races, rank-stat names and lookups, conversions between stat and
 * damage types, compass-direction helpers, and rarity names and steps. Most of them are
 * self-contained switch tables that either throw EnumValueException or return a NULL value or text
 * on unknown input, depending on the method. Serialize and Deserialize must write and read the
 * same fields in the same order. GetStatRank dispatches on the runtime type of its object to one
 * of the two GetRankStat overloads.
 */
using System;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic
{
    public static partial class Extensions
    {
        #region CHAT

        /// <summary>
        /// Only the DungeonEvent and BattleEvent types go without timestamps; every other filter
        /// type, including any value not listed, gets them.
        /// </summary>
        public static bool UseTimestamps(this ChatFilterType type)
        {
            switch (type)
            {
                // Both event feeds listed here return false; the default branch is what turns
                // timestamps on for everything else.
                case ChatFilterType.DungeonEvent: return false;
                case ChatFilterType.BattleEvent: return false;
                default: return true;
            }
        }

        /// <summary>
        /// The six event, server and debug types listed here skip the profanity filter. Every other
        /// type, including all the channel types that IsChatChannel accepts and any unlisted value,
        /// is filtered.
        /// </summary>
        public static bool UseProfanityFilter(this ChatFilterType type)
        {
            switch (type)
            {
                case ChatFilterType.MinorEvent: return false;
                case ChatFilterType.DungeonEvent: return false;
                case ChatFilterType.MajorEvent: return false;
                case ChatFilterType.BattleEvent: return false;
                case ChatFilterType.Server: return false;
                case ChatFilterType.Debug: return false;
                default: return true;
            }
        }

        /// <summary>
        /// True only for the seven listed channel types; any other filter type, such as the event,
        /// server or debug ones, returns false.
        /// </summary>
        public static bool IsChatChannel(this ChatFilterType type)
        {
            switch (type)
            {
                case ChatFilterType.World: return true;
                case ChatFilterType.Dungeon: return true;
                case ChatFilterType.Guild: return true;
                case ChatFilterType.Market: return true;
                case ChatFilterType.Battle: return true;
                case ChatFilterType.Team: return true;
                case ChatFilterType.Private: return true;
                default: return false;
            }
        }

        #endregion // CHAT
        #region STATS

        /// <summary>
        /// Copies the eight core values from b into a, overwriting each; a is the target and b the
        /// source. Nothing else on either object is touched, and passing the same object for both
        /// leaves it unchanged.
        /// </summary>
        public static void CopyFrom(this IPitStats a, IPitStats b)
        {
            a.MaxHealth = b.MaxHealth;
            a.Defense = b.Defense;
            a.Magic = b.Magic;
            a.Luck = b.Luck;
            a.Attack = b.Attack;
            a.Aim = b.Aim;
            a.Deflect = b.Deflect;
            a.Evasion = b.Evasion;
        }

        /// <summary>
        /// Writes the eight core values in a fixed order: MaxHealth, Defense, Magic, Luck, Attack,
        /// Aim, Deflect, Evasion. Deserialize reads them back in exactly this order, so the two
        /// methods must change together.
        /// </summary>
        public static void Serialize(this IPitStats stats, IBinaryBuffer data)
        {
            data.Write(stats.MaxHealth);
            data.Write(stats.Defense);
            data.Write(stats.Magic);
            data.Write(stats.Luck);
            data.Write(stats.Attack);
            data.Write(stats.Aim);
            data.Write(stats.Deflect);
            data.Write(stats.Evasion);
        }

        /// <summary>
        /// Reads eight floats and assigns them in the order Serialize writes them. If the orders
        /// ever differ, values land in the wrong fields; with Defense and MaxHealth swapped, for
        /// example, a fighter's health would come back as its defense.
        /// </summary>
        public static void Deserialize(this IPitStats stats, IBinaryBuffer data)
        {
            stats.MaxHealth = data.GetFloat();
            stats.Defense = data.GetFloat();
            stats.Magic = data.GetFloat();
            stats.Luck = data.GetFloat();
            stats.Attack = data.GetFloat();
            stats.Aim = data.GetFloat();
            stats.Deflect = data.GetFloat();
            stats.Evasion = data.GetFloat();
        }

        /// <summary>
        /// Sets all eight core values to zero; the object itself stays in use.
        /// </summary>
        public static void Clear(this IPitStats stats)
        {
            stats.MaxHealth = 0;
            stats.Defense = 0;
            stats.Magic = 0;
            stats.Luck = 0;
            stats.Attack = 0;
            stats.Aim = 0;
            stats.Deflect = 0;
            stats.Evasion = 0;
        }

        /// <summary>
        /// Reads one core value by StatType. Only the eight core stats are handled; resist stats
        /// and StatType.NULL throw EnumValueException, so a resist stat from GetResist cannot be
        /// looked up here.
        /// </summary>
        public static float Get(this IPitStats stats, StatType stat)
        {
            switch (stat)
            {
                case StatType.MaxHealth: return stats.MaxHealth;
                case StatType.Defense: return stats.Defense;
                case StatType.Magic: return stats.Magic;
                case StatType.Luck: return stats.Luck;
                case StatType.Attack: return stats.Attack;
                case StatType.Aim: return stats.Aim;
                case StatType.Deflect: return stats.Deflect;
                case StatType.Evasion: return stats.Evasion;
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Writes one core value by StatType. It accepts the same eight stats as Get, and any other
        /// stat throws before anything is changed.
        /// </summary>
        public static void Set(this IPitStats stats, StatType stat, float value)
        {
            switch (stat)
            {
                case StatType.MaxHealth: stats.MaxHealth = value; return;
                case StatType.Defense: stats.Defense = value; return;
                case StatType.Magic: stats.Magic = value; return;
                case StatType.Luck: stats.Luck = value; return;
                case StatType.Attack: stats.Attack = value; return;
                case StatType.Aim: stats.Aim = value; return;
                case StatType.Deflect: stats.Deflect = value; return;
                case StatType.Evasion: stats.Evasion = value; return;
                default: throw new EnumValueException();
            }
        }

        #endregion // STATS

        #region FACTIONS

        /// <summary>
        /// Display name for each faction. An unlisted value throws EnumValueException instead of
        /// returning placeholder text, unlike the stat and rarity name lookups.
        /// </summary>
        public static string GetName(this DireFaction facion)
        {
            switch (facion)
            {
                case DireFaction.TheYellowKing: return "The Yellow King";
                case DireFaction.EternalLegion: return "Eternal Legion";
                case DireFaction.TheBrotherhood: return "The Brotherhood";
                case DireFaction.TheDarkBrotherhood: return "The Dark Brotherhood";
                case DireFaction.TheBane: return "The Bane";
                case DireFaction.TempleofGrace: return "Temple of Grace";
                case DireFaction.DarkRegency: return "Dark Regency";
                case DireFaction.StormGiants: return "Storm Giants";
                case DireFaction.FrostGiants: return "Frost Giants";
                case DireFaction.FireGiants: return "Fire Giants";
                case DireFaction.StoneGiants: return "Stone Giants";
                case DireFaction.HillGiants: return "Hill Giants";
                case DireFaction.EmpressofHate: return "Empress of Hate";
                case DireFaction.TheOutlaws: return "The Outlaws";
                case DireFaction.TheBlackCommunion: return "The Black Communion";
                case DireFaction.TheDredge: return "The Dredge";
                case DireFaction.TheConstructs: return "The Constructs";
                case DireFaction.TheCoterie: return "The Coterie";
                case DireFaction.TheLyraenArmy: return "The Lyraen Army";
                case DireFaction.TheExiles: return "The Exiles";
                case DireFaction.Highborn: return "Highborn";
                case DireFaction.Pirates: return "Pirates";
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Race of a faction's leader. Several factions share a race, Human most of all, so a race
        /// cannot be mapped back to a single faction. Unlisted factions throw.
        /// </summary>
        public static Fighters.RaceType GetLeaderRace(this DireFaction facion)
        {
            switch (facion)
            {
                case DireFaction.TheYellowKing: return Fighters.RaceType.Lich;
                case DireFaction.EternalLegion: return Fighters.RaceType.Skeleton;
                case DireFaction.TheBrotherhood: return Fighters.RaceType.Cultist;
                case DireFaction.TheDarkBrotherhood: return Fighters.RaceType.Cultist;
                case DireFaction.TheBane: return Fighters.RaceType.Succubus;
                case DireFaction.TempleofGrace: return Fighters.RaceType.Vampire;
                case DireFaction.DarkRegency: return Fighters.RaceType.DarkElf;
                case DireFaction.StormGiants: return Fighters.RaceType.GiantStorm;
                case DireFaction.FrostGiants: return Fighters.RaceType.GiantFrost;
                case DireFaction.FireGiants: return Fighters.RaceType.GiantFire;
                case DireFaction.StoneGiants: return Fighters.RaceType.GiantStone;
                case DireFaction.HillGiants: return Fighters.RaceType.GiantHill;
                case DireFaction.EmpressofHate: return Fighters.RaceType.Human;
                case DireFaction.TheOutlaws: return Fighters.RaceType.Human;
                case DireFaction.TheBlackCommunion: return Fighters.RaceType.DarkElf;
                case DireFaction.TheDredge: return Fighters.RaceType.GolemEarth;
                case DireFaction.TheConstructs: return Fighters.RaceType.GolemIce;
                case DireFaction.TheCoterie: return Fighters.RaceType.Vampire;
                case DireFaction.TheLyraenArmy: return Fighters.RaceType.Human;
                case DireFaction.TheExiles: return Fighters.RaceType.Human;
                case DireFaction.Highborn: return Fighters.RaceType.Human;
                case DireFaction.Pirates: return Fighters.RaceType.Human;
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Race of a faction's minions. It can match the leader race, as for TheBrotherhood and
        /// TheDredge, or differ from it, as for TheYellowKing, whose minions are skeletons under a
        /// lich. Unlisted factions throw.
        /// </summary>
        public static Fighters.RaceType GetMinionRace(this DireFaction facion)
        {
            switch (facion)
            {
                case DireFaction.TheYellowKing: return Fighters.RaceType.Skeleton;
                case DireFaction.EternalLegion: return Fighters.RaceType.Zombie;
                case DireFaction.TheBrotherhood: return Fighters.RaceType.Cultist;
                case DireFaction.TheDarkBrotherhood: return Fighters.RaceType.Demon;
                case DireFaction.TheBane: return Fighters.RaceType.Demon;
                case DireFaction.TempleofGrace: return Fighters.RaceType.Vampire;
                case DireFaction.DarkRegency: return Fighters.RaceType.DarkElf;
                case DireFaction.StormGiants: return Fighters.RaceType.GolemStorm;
                case DireFaction.FrostGiants: return Fighters.RaceType.GolemIce;
                case DireFaction.FireGiants: return Fighters.RaceType.GolemFire;
                case DireFaction.StoneGiants: return Fighters.RaceType.GolemEarth;
                case DireFaction.HillGiants: return Fighters.RaceType.GiantHill;
                case DireFaction.EmpressofHate: return Fighters.RaceType.Human;
                case DireFaction.TheOutlaws: return Fighters.RaceType.Human;
                case DireFaction.TheBlackCommunion: return Fighters.RaceType.Succubus;
                case DireFaction.TheDredge: return Fighters.RaceType.GolemEarth;
                case DireFaction.TheConstructs: return Fighters.RaceType.GolemFire;
                case DireFaction.TheCoterie: return Fighters.RaceType.Human;
                case DireFaction.TheLyraenArmy: return Fighters.RaceType.Human;
                case DireFaction.TheExiles: return Fighters.RaceType.Human;
                case DireFaction.Highborn: return Fighters.RaceType.Human;
                case DireFaction.Pirates: return Fighters.RaceType.Human;
                default: throw new EnumValueException();
            }
        }

        #endregion // FACTIONS
        #region STAT-RANK TYPE

        /// <summary>
        /// Display text for a rank stat. Guild and player entries for the same stat share their
        /// text except for the PvP kills wording, so the text alone does not show which owner a
        /// stat belongs to; IsPlayerType and IsGuildType do. Unlisted values throw.
        /// </summary>
        public static string GetName(this StatRankType type)
        {
            switch (type)
            {
                case StatRankType.GuildXpEarned: return "Xp Earned";
                case StatRankType.GuildBattleWins: return "Battle Wins";
                case StatRankType.GuildLifetimeGuildSilversEarned: return "Guild Silvers Earned";
                case StatRankType.GuildLifetimeGuildSilversDonated: return "Guild Silvers Donated";
                case StatRankType.GuildKillsPvP: return "Kills: PvP";
                case StatRankType.GuildKillsHardcore: return "Kills: Hardcore";
                case StatRankType.GuildKillsMinion: return "Kills: Minion";
                case StatRankType.GuildKillsOfficer: return "Kills: Officer";
                case StatRankType.GuildKillsLeader: return "Kills: Leader";
                case StatRankType.GuildKillsDeity: return "Kills: Deity";
                case StatRankType.GuildLootR1: return "Loot: Common";
                case StatRankType.GuildLootR2: return "Loot: Uncommon";
                case StatRankType.GuildLootR3: return "Loot: Rare";
                case StatRankType.GuildLootR4: return "Loot: Heroic";
                case StatRankType.GuildLootR5: return "Loot: Legendary";
                case StatRankType.GuildLootR6: return "Loot: Ultimate";
                case StatRankType.GuildTreasureR1: return "Treasure: Common";
                case StatRankType.GuildTreasureR2: return "Treasure: Uncommon";
                case StatRankType.GuildTreasureR3: return "Treasure: Rare";
                case StatRankType.GuildTreasureR4: return "Treasure: Heroic";
                case StatRankType.GuildTreasureR5: return "Treasure: Legendary";
                case StatRankType.GuildTreasureR6: return "Treasure: Ultimate";
                case StatRankType.GuildTreasureSpecial: return "Treasure Special";
                case StatRankType.GuildSoloQuestR1: return "Solo Quest: Common";
                case StatRankType.GuildSoloQuestR2: return "Solo Quest: Uncommon";
                case StatRankType.GuildSoloQuestR3: return "Solo Quest: Rare";
                case StatRankType.GuildSoloQuestR4: return "Solo Quest: Heroic";
                case StatRankType.GuildSoloQuestR5: return "Solo Quest: Legendary";
                case StatRankType.GuildSoloQuestR6: return "Solo Quest: Ultimate";
                case StatRankType.GuildGuildQuestR1: return "Guild Quest: Common";
                case StatRankType.GuildGuildQuestR2: return "Guild Quest: Uncommon";
                case StatRankType.GuildGuildQuestR3: return "Guild Quest: Rare";
                case StatRankType.GuildGuildQuestR4: return "Guild Quest: Heroic";
                case StatRankType.GuildGuildQuestR5: return "Guild Quest: Legendary";
                case StatRankType.GuildGuildQuestR6: return "Guild Quest: Ultimate";
                case StatRankType.GuildCommunityQuestR1: return "Community Quest: Common";
                case StatRankType.GuildCommunityQuestR2: return "Community Quest: Uncommon";
                case StatRankType.GuildCommunityQuestR3: return "Community Quest: Rare";
                case StatRankType.GuildCommunityQuestR4: return "Community Quest: Heroic";
                case StatRankType.GuildCommunityQuestR5: return "Community Quest: Legendary";
                case StatRankType.GuildCommunityQuestR6: return "Community Quest: Ultimate";
                case StatRankType.GuildAscends: return "Ascends";
                case StatRankType.GuildHardcoreAscends: return "Hardcore Ascends";
                case StatRankType.GuildLevel: return "Level";
                case StatRankType.GuildMoney: return "Money Total";
                case StatRankType.PlayerXpEarned: return "Xp Earned";
                case StatRankType.PlayerBattleWins: return "Battle Wins";
                case StatRankType.PlayerLifetimeGuildSilversEarned: return "Guild Silvers Earned";
                case StatRankType.PlayerLifetimeGuildSilversDonated: return "Guild Silvers Donated";
                case StatRankType.PlayerKillsPvP: return "Kills: Player vs Player";
                case StatRankType.PlayerKillsHardcore: return "Kills: Hardcore";
                case StatRankType.PlayerKillsMinion: return "Kills: Minion";
                case StatRankType.PlayerKillsOfficer: return "Kills: Officer";
                case StatRankType.PlayerKillsLeader: return "Kills: Leader";
                case StatRankType.PlayerKillsDeity: return "Kills: Deity";
                case StatRankType.PlayerLootR1: return "Loot: Common";
                case StatRankType.PlayerLootR2: return "Loot: Uncommon";
                case StatRankType.PlayerLootR3: return "Loot: Rare";
                case StatRankType.PlayerLootR4: return "Loot: Heroic";
                case StatRankType.PlayerLootR5: return "Loot: Legendary";
                case StatRankType.PlayerLootR6: return "Loot: Ultimate";
                case StatRankType.PlayerTreasureR1: return "Treasure: Common";
                case StatRankType.PlayerTreasureR2: return "Treasure: Uncommon";
                case StatRankType.PlayerTreasureR3: return "Treasure: Rare";
                case StatRankType.PlayerTreasureR4: return "Treasure: Heroic";
                case StatRankType.PlayerTreasureR5: return "Treasure: Legendary";
                case StatRankType.PlayerTreasureR6: return "Treasure: Ultimate";
                case StatRankType.PlayerTreasureSpecial: return "Treasure Special";
                case StatRankType.PlayerSoloQuestR1: return "Solo Quest: Common";
                case StatRankType.PlayerSoloQuestR2: return "Solo Quest: Uncommon";
                case StatRankType.PlayerSoloQuestR3: return "Solo Quest: Rare";
                case StatRankType.PlayerSoloQuestR4: return "Solo Quest: Heroic";
                case StatRankType.PlayerSoloQuestR5: return "Solo Quest: Legendary";
                case StatRankType.PlayerSoloQuestR6: return "Solo Quest: Ultimate";
                case StatRankType.PlayerGuildQuestR1: return "Guild Quest: Common";
                case StatRankType.PlayerGuildQuestR2: return "Guild Quest: Uncommon";
                case StatRankType.PlayerGuildQuestR3: return "Guild Quest: Rare";
                case StatRankType.PlayerGuildQuestR4: return "Guild Quest: Heroic";
                case StatRankType.PlayerGuildQuestR5: return "Guild Quest: Legendary";
                case StatRankType.PlayerGuildQuestR6: return "Guild Quest: Ultimate";
                case StatRankType.PlayerCommunityQuestR1: return "Community Quest: Common";
                case StatRankType.PlayerCommunityQuestR2: return "Community Quest: Uncommon";
                case StatRankType.PlayerCommunityQuestR3: return "Community Quest: Rare";
                case StatRankType.PlayerCommunityQuestR4: return "Community Quest: Heroic";
                case StatRankType.PlayerCommunityQuestR5: return "Community Quest: Legendary";
                case StatRankType.PlayerCommunityQuestR6: return "Community Quest: Ultimate";
                case StatRankType.PlayerAscends: return "Ascends";
                case StatRankType.PlayerHardcoreAscends: return "Hardcore Ascends";
                case StatRankType.PlayerHoursPlayed: return "Hours Played";
                case StatRankType.PlayerTilesExplored: return "Tiles Explored";
                case StatRankType.PlayerMapsExplored: return "Maps Explored";
                case StatRankType.PlayerQuickTravelExplored: return "Quick Travel Explored";
                case StatRankType.PlayerWinningStreak: return "Winning Streak";
                case StatRankType.PlayerLongestWinningStreak: return "Longest Winning Streak";
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Reads a rank stat from a player or a guild, choosing the GetRankStat overload by the
        /// object's runtime type. Any other PitObject throws NotSupportedException.
        /// </summary>
        public static long GetStatRank(this PitObject obj, StatRankType type)
        {
            // The explicit casts make the compiler pick the typed overloads rather than recurse
            // into this method.
            if (obj is Players.PitPlayer)
                return GetRankStat((Players.PitPlayer)obj, type);
            if (obj is Guilds.PitGuild)
                return GetRankStat((Guilds.PitGuild)obj, type);  
            throw new NotSupportedException();
        }

        /// <summary>
        /// Player values are all read through the Stats.DbObj lookup with no special cases, unlike
        /// the guild overload.
        /// </summary>
        public static long GetRankStat(this Players.PitPlayer player, StatRankType type)
        {
            return player.Stats.DbObj.Get(type);
        }

        /// <summary>
        /// Reads GuildLevel and GuildMoney from the guild's Stats.Level and Money.Value. Every
        /// other type, whether a guild type or not, goes to the Stats.DbObj lookup.
        /// </summary>
        public static long GetRankStat(this Guilds.PitGuild guild, StatRankType type)
        {
            switch (type)
            {
                case StatRankType.GuildLevel: return guild.Stats.Level;
                case StatRankType.GuildMoney: return guild.Money.Value;
                // The default branch also receives player types if a caller passes one, since no
                // check against IsGuildType happens here.
                default: return guild.Stats.DbObj.Get(type);
            }
        }

        /// <summary>
        /// True for each Player-prefixed rank stat listed; any guild type or unlisted value returns
        /// false. Because this is an explicit list, a new player stat counts only once it is added
        /// here.
        /// </summary>
        public static bool IsPlayerType(this StatRankType type)
        {
            switch (type)
            {
                case StatRankType.PlayerXpEarned: return true;
                case StatRankType.PlayerBattleWins: return true;
                case StatRankType.PlayerLifetimeGuildSilversEarned: return true;
                case StatRankType.PlayerLifetimeGuildSilversDonated: return true;
                case StatRankType.PlayerKillsPvP: return true;
                case StatRankType.PlayerKillsHardcore: return true;
                case StatRankType.PlayerKillsMinion: return true;
                case StatRankType.PlayerKillsOfficer: return true;
                case StatRankType.PlayerKillsLeader: return true;
                case StatRankType.PlayerKillsDeity: return true;
                case StatRankType.PlayerLootR1: return true;
                case StatRankType.PlayerLootR2: return true;
                case StatRankType.PlayerLootR3: return true;
                case StatRankType.PlayerLootR4: return true;
                case StatRankType.PlayerLootR5: return true;
                case StatRankType.PlayerLootR6: return true;
                case StatRankType.PlayerTreasureR1: return true;
                case StatRankType.PlayerTreasureR2: return true;
                case StatRankType.PlayerTreasureR3: return true;
                case StatRankType.PlayerTreasureR4: return true;
                case StatRankType.PlayerTreasureR5: return true;
                case StatRankType.PlayerTreasureR6: return true;
                case StatRankType.PlayerTreasureSpecial: return true;
                case StatRankType.PlayerSoloQuestR1: return true;
                case StatRankType.PlayerSoloQuestR2: return true;
                case StatRankType.PlayerSoloQuestR3: return true;
                case StatRankType.PlayerSoloQuestR4: return true;
                case StatRankType.PlayerSoloQuestR5: return true;
                case StatRankType.PlayerSoloQuestR6: return true;
                case StatRankType.PlayerGuildQuestR1: return true;
                case StatRankType.PlayerGuildQuestR2: return true;
                case StatRankType.PlayerGuildQuestR3: return true;
                case StatRankType.PlayerGuildQuestR4: return true;
                case StatRankType.PlayerGuildQuestR5: return true;
                case StatRankType.PlayerGuildQuestR6: return true;
                case StatRankType.PlayerCommunityQuestR1: return true;
                case StatRankType.PlayerCommunityQuestR2: return true;
                case StatRankType.PlayerCommunityQuestR3: return true;
                case StatRankType.PlayerCommunityQuestR4: return true;
                case StatRankType.PlayerCommunityQuestR5: return true;
                case StatRankType.PlayerCommunityQuestR6: return true;
                case StatRankType.PlayerAscends: return true;
                case StatRankType.PlayerHardcoreAscends: return true;
                case StatRankType.PlayerHoursPlayed: return true;
                case StatRankType.PlayerTilesExplored: return true;
                case StatRankType.PlayerMapsExplored: return true;
                case StatRankType.PlayerQuickTravelExplored: return true;
                case StatRankType.PlayerWinningStreak: return true;
                case StatRankType.PlayerLongestWinningStreak: return true;
                default: return false;
            }
        }

        /// <summary>
        /// True for each Guild rank stat listed, including GuildLevel and GuildMoney. This list
        /// shares no value with IsPlayerType, so a value is at most one of the two, and a value in
        /// neither list returns false from both.
        /// </summary>
        public static bool IsGuildType(this StatRankType type)
        {
            switch (type)
            {
                case StatRankType.GuildXpEarned: return true;
                case StatRankType.GuildBattleWins: return true;
                case StatRankType.GuildLifetimeGuildSilversEarned: return true;
                case StatRankType.GuildLifetimeGuildSilversDonated: return true;
                case StatRankType.GuildKillsPvP: return true;
                case StatRankType.GuildKillsHardcore: return true;
                case StatRankType.GuildKillsMinion: return true;
                case StatRankType.GuildKillsOfficer: return true;
                case StatRankType.GuildKillsLeader: return true;
                case StatRankType.GuildKillsDeity: return true;
                case StatRankType.GuildLootR1: return true;
                case StatRankType.GuildLootR2: return true;
                case StatRankType.GuildLootR3: return true;
                case StatRankType.GuildLootR4: return true;
                case StatRankType.GuildLootR5: return true;
                case StatRankType.GuildLootR6: return true;
                case StatRankType.GuildTreasureR1: return true;
                case StatRankType.GuildTreasureR2: return true;
                case StatRankType.GuildTreasureR3: return true;
                case StatRankType.GuildTreasureR4: return true;
                case StatRankType.GuildTreasureR5: return true;
                case StatRankType.GuildTreasureR6: return true;
                case StatRankType.GuildTreasureSpecial: return true;
                case StatRankType.GuildSoloQuestR1: return true;
                case StatRankType.GuildSoloQuestR2: return true;
                case StatRankType.GuildSoloQuestR3: return true;
                case StatRankType.GuildSoloQuestR4: return true;
                case StatRankType.GuildSoloQuestR5: return true;
                case StatRankType.GuildSoloQuestR6: return true;
                case StatRankType.GuildGuildQuestR1: return true;
                case StatRankType.GuildGuildQuestR2: return true;
                case StatRankType.GuildGuildQuestR3: return true;
                case StatRankType.GuildGuildQuestR4: return true;
                case StatRankType.GuildGuildQuestR5: return true;
                case StatRankType.GuildGuildQuestR6: return true;
                case StatRankType.GuildCommunityQuestR1: return true;
                case StatRankType.GuildCommunityQuestR2: return true;
                case StatRankType.GuildCommunityQuestR3: return true;
                case StatRankType.GuildCommunityQuestR4: return true;
                case StatRankType.GuildCommunityQuestR5: return true;
                case StatRankType.GuildCommunityQuestR6: return true;
                case StatRankType.GuildAscends: return true;
                case StatRankType.GuildHardcoreAscends: return true;
                case StatRankType.GuildLevel: return true;
                case StatRankType.GuildMoney: return true;
                default: return false;
            }
        }

        #endregion // STAT-RANK TYPE
        #region STAT TYPE

        /// <summary>
        /// Display name for each core and resist stat. StatType.NULL and any unlisted stat give the
        /// text NULL rather than an exception.
        /// </summary>
        public static string GetName(this StatType stat)
        {
            switch (stat)
            {
                case StatType.MaxHealth: return "Max Health";
                case StatType.Defense: return "Defense";
                case StatType.Magic: return "Magic";
                case StatType.Luck: return "Luck";
                case StatType.Attack: return "Attack";
                case StatType.Aim: return "Aim";
                case StatType.Deflect: return "Deflect";
                case StatType.Evasion: return "Evasion";
                case StatType.LightningResist: return "Lightning Resist";
                case StatType.FireResist: return "Fire Resist";
                case StatType.FrostResist: return "Frost Resist";
                case StatType.PoisonResist: return "Poison Resist";
                case StatType.DiseaseResist: return "Disease Resist";
                case StatType.HolyResist: return "Holy Resist";
                default: return "NULL";
            }
        }

        /// <summary>
        /// Resist stat for an elemental damage type. Physical and any other unlisted damage type
        /// give StatType.NULL, in the same way as EnchantType.GetResist.
        /// </summary>
        public static StatType GetResist(this Items.DamageType damage)
        {
            switch (damage)
            {
                case Items.DamageType.Lightning: return StatType.LightningResist;
                case Items.DamageType.Fire: return StatType.FireResist;
                case Items.DamageType.Frost: return StatType.FrostResist;
                case Items.DamageType.Poison: return StatType.PoisonResist;
                case Items.DamageType.Disease: return StatType.DiseaseResist;
                case Items.DamageType.Holy: return StatType.HolyResist;
                default: return StatType.NULL;
            }
        }

        /// <summary>
        /// True for the six resist stats, which are exactly the ones GetDamage below accepts; the
        /// eight core stats and NULL return false.
        /// </summary>
        public static bool IsResist(this StatType stat)
        {
            switch (stat)
            {
                case StatType.LightningResist:
                case StatType.FireResist:
                case StatType.FrostResist:
                case StatType.PoisonResist:
                case StatType.DiseaseResist:
                case StatType.HolyResist: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Inverse of DamageType.GetResist for the six resist stats; for example, FrostResist gives
        /// Frost. A core stat or NULL throws, so check IsResist first.
        /// </summary>
        public static Items.DamageType GetDamage(this StatType stat)
        {
            switch (stat)
            {
                case StatType.LightningResist: return Items.DamageType.Lightning;
                case StatType.FireResist: return Items.DamageType.Fire;
                case StatType.FrostResist: return Items.DamageType.Frost;
                case StatType.PoisonResist: return Items.DamageType.Poison;
                case StatType.DiseaseResist: return Items.DamageType.Disease;
                case StatType.HolyResist: return Items.DamageType.Holy;
                default: throw new EnumValueException();
            }
        }

        #endregion // STAT TYPE
        #region DIRECTION

        /// <summary>
        /// Direction.NULL reads None, while an unlisted value reads NULL, so the two cases can be
        /// told apart in text.
        /// </summary>
        public static string GetName(this Direction dir)
        {
            switch (dir)
            {
                case Direction.NULL: return "None";
                case Direction.NW: return "Northwest";
                case Direction.SW: return "Southwest";
                case Direction.NE: return "Northeast";
                case Direction.SE: return "Southeast";
                case Direction.N: return "North";
                case Direction.S: return "South";
                case Direction.E: return "East";
                case Direction.W: return "West";
                default: return "NULL";
            }
        }
        
        /// <summary>
        /// True only for the four cardinal directions; diagonals and NULL return false. QuadLeft
        /// and QuadRight accept only these four and throw on anything else.
        /// </summary>
        public static bool IsQuadDirection(this Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return true;
                case Direction.E: return true;
                case Direction.S: return true;
                case Direction.W: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Angle in degrees measured from East and growing through South, West and North in
        /// 45-degree steps: SE is 45 and N is 270.
        /// </summary>
        public static float GetDegrees(this Direction dir)
        {
            switch (dir)
            {
                case Direction.NW: return 225;
                case Direction.N: return 270;
                case Direction.NE: return 315;
                case Direction.E: return 0;
                case Direction.SE: return 45;
                case Direction.S: return 90;
                case Direction.SW: return 135;
                case Direction.W: return 180;
                // NULL and unlisted values give 0, the same angle as East, so a zero result does
                // not prove the direction was East.
                default: return 0;
            }
        }

        /// <summary>
        /// Opposite of each of the eight compass points, so Inverse(Inverse(d)) is d.
        /// </summary>
        public static Direction Inverse(this Direction dir)
        {
            switch (dir)
            {
                case Direction.NW: return Direction.SE;
                case Direction.N: return Direction.S;
                case Direction.NE: return Direction.SW;
                case Direction.E: return Direction.W;
                case Direction.SE: return Direction.NW;
                case Direction.S: return Direction.N;
                case Direction.SW: return Direction.NE;
                case Direction.W: return Direction.E;
                // NULL has no opposite and throws here, unlike GetDegrees, which returns 0 for it.
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Quarter turn counterclockwise on the compass, North to West. QuadRight undoes it, so
        /// QuadRight(QuadLeft(d)) is d; diagonals and NULL throw.
        /// </summary>
        public static Direction QuadLeft(this Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return Direction.W;
                case Direction.E: return Direction.N;
                case Direction.S: return Direction.E;
                case Direction.W: return Direction.S;
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Quarter turn clockwise, North to East. Two calls equal Inverse for a cardinal direction:
        /// N goes to E and then to S.
        /// </summary>
        public static Direction QuadRight(this Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return Direction.E;
                case Direction.E: return Direction.S;
                case Direction.S: return Direction.W;
                case Direction.W: return Direction.N;
                default: throw new EnumValueException();
            }
        }
        
        /// <summary>
        /// Taunt action facing a cardinal direction. Diagonals and NULL give FighterAction.NULL
        /// rather than throwing.
        /// </summary>
        public static Battles.FighterAction GetTaunt(this Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return Battles.FighterAction.TauntN;
                case Direction.E: return Battles.FighterAction.TauntE;
                case Direction.S: return Battles.FighterAction.TauntS;
                case Direction.W: return Battles.FighterAction.TauntW;
                default: return Battles.FighterAction.NULL;
            }
        }

        #endregion // DIRECTION
        #region RARITY TYPE

        /// <summary>
        /// Item tier names for R1 to R6; anything else, NULL included, gives the text NULL.
        /// </summary>
        public static string GetItemName(this RarityType rarity)
        {
            switch (rarity)
            {
                case RarityType.R1: return "Common";
                case RarityType.R2: return "Uncommon";
                case RarityType.R3: return "Rare";
                case RarityType.R4: return "Heroic";
                case RarityType.R5: return "Legendary";
                case RarityType.R6: return "Ultimate";
                default: return "NULL";
            }
        }

        /// <summary>
        /// Fighter tier names for the same six rarities, so one rarity reads differently for items
        /// and fighters: R3 is Rare for an item and Veteran for a fighter.
        /// </summary>
        public static string GetFighterName(this RarityType rarity)
        {
            switch (rarity)
            {
                case RarityType.R1: return "Initiate";
                case RarityType.R2: return "Apprentice";
                case RarityType.R3: return "Veteran";
                case RarityType.R4: return "Champion";
                case RarityType.R5: return "Master";
                case RarityType.R6: return "Exalted";
                default: return "NULL";
            }
        }

        /// <summary>
        /// Adds one to the underlying enum value when below R6 and leaves R6 as it is, so repeated
        /// calls stop at R6.
        /// </summary>
        public static RarityType RankUp(this RarityType rarity)
        {
            if (rarity < RarityType.R6)
                return rarity + 1;
            return RarityType.R6;
        }

        /// <summary>
        /// Subtracts one when above R1. At R1, or for any value not above it, the result is
        /// RarityType.NULL rather than R1, so unlike RankUp this does not stop at the end of the
        /// range and callers must handle NULL.
        /// </summary>
        public static RarityType RankDown(this RarityType rarity)
        {
            if (rarity > RarityType.R1)
                return rarity - 1;
            return RarityType.NULL;
        }

        #endregion // RARITY TYPE
    }
}
