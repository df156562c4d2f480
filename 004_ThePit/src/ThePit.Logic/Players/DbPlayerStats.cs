/*
 * Player-only statistics layered on the shared stats base: playtime, tutorial step, order totals,
 * guild contribution, exploration counts and war streaks. CopyFrom copies base fields first and
 * then every field here, and Clone is built on it. Quest counting and rank lookup add the player
 * fields and defer to the base for everything else.
 */
using System;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Players
{
    //...DbPlayerStats class
    public class DbPlayerStats : DbStatsShared<DbPlayerStats>
    {
        public int TutorialStep { get; set; }

        public int HoursPlayed { get; set; }

        //--- In days
        //--- Last time the player was seen online
        public int LastOnlineDays { get; set; }

        //--- These stats are only viewable by the player
        public int TotalOrders { get; set; }
        public int TotalSilversOrdered { get; set; }

        //--- Guild privacy related
        public int CurrentGuildSilversEarned { get; set; }
        public int CurrentGuildSilversDonated { get; set; }
        public int CurrentGuildQuests { get; set; }

        //--- Adventuring
        public int TilesExplored { get; set; }
        public int MapsExplored { get; set; }
        public int QuickTravelExplored { get; set; }

        //--- Guild Wars
        public int WinningStreak { get; set; }
        public int LongestWinningStreak { get; set; }

        //--- Methods
        public void ClearPrivateInfo()
        {
            //--- Orders
            TotalOrders = 0;
            TotalSilversOrdered = 0;
        }
        public DbPlayerStats Clone()
        {
            // Filling the new instance through CopyFrom copies the base fields along with these.
            var stats = new DbPlayerStats();
            stats.CopyFrom(this);
            return stats;
        }
        public override void CopyFrom(DbPlayerStats other)
        {
            //--- Base class
            base.CopyFrom(other);

            // Runs after base.CopyFrom. A property added to this class must also be copied here,
            // or Clone will drop it.
            TutorialStep = other.TutorialStep;
            HoursPlayed = other.HoursPlayed;
            LastOnlineDays = other.LastOnlineDays;

            TotalOrders = other.TotalOrders;
            TotalSilversOrdered = other.TotalSilversOrdered;

            CurrentGuildSilversEarned = other.CurrentGuildSilversEarned;
            CurrentGuildSilversDonated = other.CurrentGuildSilversDonated;
            CurrentGuildQuests = other.CurrentGuildQuests;

            TilesExplored = other.TilesExplored;
            MapsExplored = other.MapsExplored;
            QuickTravelExplored = other.QuickTravelExplored;

            WinningStreak = other.WinningStreak;
            LongestWinningStreak = other.LongestWinningStreak;
        }
        public override void IncrementQuest(PitQuestType type, RarityType rarity)
        {
            base.IncrementQuest(type, rarity);
            // The base call runs for every quest type; a guild quest of any rarity also adds one
            // to CurrentGuildQuests.
            if (type == PitQuestType.Guild)
                CurrentGuildQuests++;
        }
        public override Int64 Get(StatRankType type)
        {
            // Six player rank types map to fields here, widened from int to Int64. Every other
            // type falls through to base.Get.
            switch (type)
            {
                case StatRankType.PlayerHoursPlayed: return HoursPlayed;
                case StatRankType.PlayerTilesExplored: return TilesExplored;
                case StatRankType.PlayerMapsExplored: return MapsExplored;
                case StatRankType.PlayerQuickTravelExplored: return QuickTravelExplored;
                case StatRankType.PlayerWinningStreak: return WinningStreak;
                case StatRankType.PlayerLongestWinningStreak: return LongestWinningStreak;
                default:
                    return base.Get(type);
            }
        }
    }
}
