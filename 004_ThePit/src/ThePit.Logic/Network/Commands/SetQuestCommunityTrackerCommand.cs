/*
 * Sends a quest's community progress counts to clients as one fixed 12-byte QuestProgress. Set
 * copies the tracker's values, including its QuestId, into Progress, and Execute uses that id to
 * find the client's quest and copies the counts into its community tracker.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class SetQuestCommunityTrackerCommand : ServerCommand
    {
        /// <summary>
        /// Readonly and reused; Set and Deserialize overwrite its fields in place.
        /// </summary>
        public readonly QuestProgress Progress = new QuestProgress();

        public override byte TypeIdentityByte => PitCommandType.CommandSetQuestCommunityTracker;

        protected override int GetCacheBufferSize()
            => QuestProgress.SERIALIZED_BYTE_COUNT;

        public void Set(CommunityQuestTracker value)
        {
            this.Cache = null;
            this.Progress.CopyFrom(value);
        }
        public override void Serialize(IBinaryBuffer data)
        {
            this.Progress.Serialize(data);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.Progress.Deserialize(data);
        }

        public override void Execute(IPitClient client)
        {
            var quest = client.Quests.Get(this.Progress.QuestId);
            quest.CommunityTracker.CopyFrom(this.Progress);
        }
    }
}
