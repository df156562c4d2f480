/*
 * Gives every IQuestProgress the same helpers: copying, requirement checks, per-AI-type get, set
 * and increment, and a fixed binary form. QuestProgress is the plain data carrier for that
 * interface, used by the network commands, which build one from a buffer or copy another progress
 * object.
 */
using System;
using NUtility.Shared.Network;

namespace ThePit.Logic.Quests
{
    public static class Extensions
    {
        public static void CopyTo(this IQuestProgress value, IQuestProgress other)
        {
            // The direction is reversed: this value is copied into other.
            other.CopyFrom(value);
        }
        public static void CopyFrom(this IQuestProgress value, IQuestProgress other)
        {
            // Goes through the setters, so a target such as CommunityQuestTracker raises change
            // notifications and ignores the QuestId assignment.
            value.QuestId = other.QuestId;
            value.Minion = other.Minion;
            value.Officer = other.Officer;
            value.Leader = other.Leader;
            value.Deity = other.Deity;
            value.IsComplete = other.IsComplete;
        }
        public static bool HasRequirements(this IQuestProgress value, PitQuest quest)
        {
            // All four counts must meet the quest's minimums; one short count fails the whole
            // check.
            return (value.Minion >= quest.RequiredMinion && value.Officer >= quest.RequiredOfficer && value.Leader >= quest.RequiredLeader && value.Deity >= quest.RequiredDeity);
        }
        public static bool CanIncrement(this IQuestProgress value, PitQuest quest, FighterAiType aiType)
        {
            // Example: Minion 2 against a requirement of 3 can increment; at 3, or once complete,
            // it cannot.
            return !value.IsComplete && value.Get(aiType) < quest.GetRequirement(aiType);
        }
        public static bool HasAnyProgress(this IQuestProgress value)
        {
            return (value.Minion > 0 || value.Officer > 0 || value.Leader > 0 || value.Deity > 0);
        }

        public static int Increment(this IQuestProgress value, FighterAiType aiType)
        {
            switch (aiType)
            {
                default: throw new NUtility.Shared.EnumValueException();
                // ++ on a property reads and then writes it, so a tracker's setter runs, and the
                // new count is returned.
                case FighterAiType.Minion: return ++value.Minion;
                case FighterAiType.Officer: return ++value.Officer;
                case FighterAiType.Leader: return ++value.Leader;
                case FighterAiType.Deity: return ++value.Deity;
            }
        }
        public static void Set(this IQuestProgress value, FighterAiType aiType, int amt)
        {
            // Zero and negatives are rejected, so this cannot reset a count; e.g. Set(Minion, 0)
            // throws.
            if (amt <= 0) { throw new ArgumentOutOfRangeException(nameof(amt)); }

            switch (aiType)
            {
                default: throw new NUtility.Shared.EnumValueException();
                case FighterAiType.Minion: value.Minion = amt; break;
                case FighterAiType.Officer: value.Officer = amt; break;
                case FighterAiType.Leader: value.Leader = amt; break;
                case FighterAiType.Deity: value.Deity = amt; break;
            }
        }
        public static int Get(this IQuestProgress value, FighterAiType aiType)
        {
            switch (aiType)
            {
                default: throw new NUtility.Shared.EnumValueException();
                case FighterAiType.Minion: return value.Minion;
                case FighterAiType.Officer: return value.Officer;
                case FighterAiType.Leader: return value.Leader;
                case FighterAiType.Deity: return value.Deity;
            }
        }
        public static void Serialize(this IQuestProgress value, IBinaryBuffer data)
        {
            data.Write(value.QuestId);
            // Minion is sent as a full int, the other three counts as single bytes, so those must
            // stay within 0 to 255 to arrive unchanged.
            data.Write(value.Minion);
            data.Write((byte)value.Officer);
            data.Write((byte)value.Leader);
            data.Write((byte)value.Deity);
            data.Write(value.IsComplete);
        }
        public static void Deserialize(this IQuestProgress value, IBinaryBuffer data)
        {
            value.QuestId = data.GetInt();
            value.Minion = data.GetInt();
            value.Officer = data.GetByte();
            value.Leader = data.GetByte();
            value.Deity = data.GetByte();
            value.IsComplete = data.GetBool();
        }
    }

    public class QuestProgress : IQuestProgress
    {
        /// <summary>
        /// 4 + 4 + 1 + 1 + 1 + 1 = 12 bytes, in the field order Serialize uses.
        /// </summary>
        public const int SERIALIZED_BYTE_COUNT = sizeof(int) + sizeof(int) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(bool);

        public int QuestId { get; set; }
        public int Minion { get; set; }
        public int Officer { get; set; }
        public int Leader { get; set; }
        public int Deity { get; set; }
        public bool IsComplete { get; set; }

        public QuestProgress() { }
        /// <summary>
        /// Reads the fields straight from the buffer, in Serialize order.
        /// </summary>
        public QuestProgress(IBinaryBuffer data)
        {
            this.Deserialize(data);
        }
        public QuestProgress(IQuestProgress other)
        {
            this.CopyFrom(other);
        }
    }
}
