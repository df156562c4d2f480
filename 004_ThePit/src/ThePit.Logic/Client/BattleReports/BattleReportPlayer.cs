/*
 * Holds one player's battle result: the win flag, guild silver earned, loot ids, fighter reports
 * keyed by fighter id, and quest progress. Player and LootObjectContext are not serialized.
 * BattleReport.IncrementQuest routes here, which finds or creates one QuestProgress per quest id
 * and bumps it for the given AI type.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Client.BattleReports
{
    public partial class BattleReportPlayer : ISbSerializable
    {
        public PitPlayer Player;
        public List<PitItem> LootObjectContext = new List<PitItem>();
    }

    public partial class BattleReportPlayer
    {
        public int PlayerId;

        public bool Winner;
        public int GuildSilversEarned;

        public List<int> LootIds = new List<int>();
        public Dictionary<int, BattleReportFighter> Fighters = new Dictionary<int, BattleReportFighter>();
        public List<QuestProgress> QuestAdvancement = new List<QuestProgress>();

        /// <summary>
        /// 18 fixed bytes, plus 50 per fighter, 4 per loot id and 12 per quest entry. For example,
        /// 2 fighters, 3 loot ids and 1 quest give 18 + 100 + 12 + 12 = 142.
        /// </summary>
        public int SerializedByteCount => 18 + Fighters.Count * BattleReportFighter.SERIALIZED_BYTE_COUNT +
                                          LootIds.Count * 4 + QuestAdvancement.Count * 12;

        /// <summary>
        /// Sums over all fighters, so fighters that acted longer weigh more. For example, a fighter
        /// with 100 total and 0 AI plus one with 300 total and 300 AI give 300 / 400 = 0.75. With
        /// no action time the result is 1.
        /// </summary>
        public double AiTimePercent
        {
            get
            {
                var actionTime = TotalFighterActionTime;
                var aiActionTime = TotalFighterAiActionTime;
                if (actionTime <= 0 || aiActionTime >= actionTime) return 1;

                return aiActionTime / (double) actionTime;
            }
        }

        public int TotalFighterActionTime => Fighters.Values.Sum(o => o.TotalActionTime);
        public int TotalFighterAiActionTime => Fighters.Values.Sum(o=>o.TotalAiActionTime);

        public BattleReportPlayer() { }

        public BattleReportPlayer(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        public void IncrementQuest(PitQuest quest, FighterAiType aiType)
        {
            // A linear search that keeps at most one entry per quest id.
            var progress = QuestAdvancement.FirstOrDefault(o => o.QuestId == quest.Id);
            if (progress == null)
            {
                progress = new QuestProgress {QuestId = quest.Id};
                QuestAdvancement.Add(progress);
            }

            progress.Increment(aiType);
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Winner);
            data.Write(GuildSilversEarned);

            // Each collection is prefixed by a one-byte count, and Deserialize reads the three
            // collections back in this same order.
            data.Write((byte) LootIds.Count);
            foreach (var id in LootIds)
                data.Write(id);

            data.Write((byte) Fighters.Count);
            foreach (var o in Fighters.Values)
                o.Serialize(data);

            data.Write((byte) QuestAdvancement.Count);
            foreach (var o in QuestAdvancement)
                o.Serialize(data);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Winner = data.GetBool();
            GuildSilversEarned = data.GetInt();

            // Loot and fighters are cleared before reading. A repeated fighter id in the stream
            // keeps only the last report.
            LootIds.Clear();
            var lootCount = data.GetByte();
            for (var i = 0; i < lootCount; i++)
                LootIds.Add(data.GetInt());

            Fighters.Clear();
            var fighterCount = data.GetByte();
            for (var i = 0; i < fighterCount; i++)
            {
                var o = new BattleReportFighter(data);
                Fighters[o.FighterId] = o;
            }

            var questAdvCount = data.GetByte();
            for (var i = 0; i < questAdvCount; i++)
                QuestAdvancement.Add(new QuestProgress(data));
        }
    }
}
