/*
 * Delivers a quest's story text. Execute stores the text on the client's quest if that quest is
 * known, and fires a ShowQuestStoryEventArgs with the text in either case.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class ShowQuestStoryCommand : ServerCommand
    {
        public ShowQuestStoryCommand() { }
        
        public int QuestId;
        public string Story;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandShowQuestStory; } }

        protected override int GetCacheBufferSize()
        {
            // Counts 4 bytes for QuestId, plus Story.Length and 4 more for the text.
            return 8 + Story.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(QuestId);
            // The story uses the long-string form, and Deserialize reads it with GetLongString to
            // match.
            data.WriteLongString(Story);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            QuestId = data.GetInt();
            Story = data.GetLongString();
        }

        public override void Execute(IPitClient client)
        {
            var q = client.Quests.Get(QuestId);
            if(q != null)
            {
                q.Story = Story;
            }
            var args = new ShowQuestStoryEventArgs(Story);
            client.FireEvent(args);
        }
    }
}
