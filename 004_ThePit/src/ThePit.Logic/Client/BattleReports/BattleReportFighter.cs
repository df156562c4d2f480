/*
 * Per-fighter statistics for one battle: XP, kills, damage and healing totals, action time split
 * into AI and total, and a running roll tally. Every field except the Fighter reference makes the
 * round trip through Serialize and Deserialize, which must keep the same field order.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Client.BattleReports
{
    public partial class BattleReportFighter : ISbSerializable
    {
        public PitFighter Fighter;
    }

    public partial class BattleReportFighter
    {
        /// <summary>
        /// A fixed per-fighter size that BattleReportPlayer.SerializedByteCount multiplies by its
        /// fighter count.
        /// </summary>
        public static int SERIALIZED_BYTE_COUNT = 50;
        public int FighterId;

        public int XpGained;
        public byte TotalKills;
        public byte XpValidKills;
        public byte NpcKills;
        public bool WasKilled;
        public bool WasGearDamaged;
        public int DamageDone;
        public int DamageTaken;
        public int HealingDone;
        public int HealingTaken;
        public int TotalActionTime;
        public int TotalAiActionTime;
        public bool GaveUp;

        public double AiTimePercent
        {
            get
            {
                var actionTime = TotalActionTime;
                var aiActionTime = TotalAiActionTime;
                // Returns 1 when no action time was recorded or when AI time covers all of it, so
                // a fighter that never acted counts as fully AI-driven. For example, 200 total and
                // 50 AI gives 0.25.
                if (actionTime <= 0 || aiActionTime >= actionTime) return 1;

                // No AI time at all gives 0 directly.
                if (aiActionTime <= 0) return 0;
                return aiActionTime / (double) actionTime;
            }
        }

        public int SumOfRolls;
        public int TotalRolls;

        /// <summary>
        /// Integer division truncates, so a sum of 17 over 4 rolls gives 4. With no rolls the
        /// result is 0, which avoids dividing by zero.
        /// </summary>
        public int AverageRoll => TotalRolls > 0 ? SumOfRolls / TotalRolls : 0;

        public BattleReportFighter(int fighterId)
        {
            FighterId = fighterId;
        }

        public BattleReportFighter(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        /// <summary>
        /// The sum and the count are updated together so AverageRoll stays consistent; callers
        /// should not set either field alone.
        /// </summary>
        public void AddRoll(int roll)
        {
            SumOfRolls += roll;
            TotalRolls++;
        }

        /// <summary>
        /// The order must match Deserialize exactly, since the stream carries no field tags.
        /// </summary>
        public void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(XpGained);
            data.Write(TotalKills);
            data.Write(XpValidKills);
            data.Write(NpcKills);
            data.Write(WasKilled);
            data.Write(WasGearDamaged);
            data.Write(DamageDone);
            data.Write(DamageTaken);
            data.Write(HealingDone);
            data.Write(HealingTaken);
            data.Write(TotalActionTime);
            data.Write(TotalAiActionTime);
            data.Write(GaveUp);
            data.Write(SumOfRolls);
            data.Write(TotalRolls);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            XpGained = data.GetInt();
            TotalKills = data.GetByte();
            XpValidKills = data.GetByte();
            NpcKills = data.GetByte();
            WasKilled = data.GetBool();
            WasGearDamaged = data.GetBool();
            DamageDone = data.GetInt();
            DamageTaken = data.GetInt();
            HealingDone = data.GetInt();
            HealingTaken = data.GetInt();
            TotalActionTime = data.GetInt();
            TotalAiActionTime = data.GetInt();
            GaveUp = data.GetBool();
            SumOfRolls = data.GetInt();
            TotalRolls = data.GetInt();
        }
    }
}
