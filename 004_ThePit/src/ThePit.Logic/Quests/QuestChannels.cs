/*
 * Registers the single Quest channel type for a quest, so Get only supports
 * GameEventChannelType.Quest.
 */
using ThePit.Logic.Events;

namespace ThePit.Logic.Quests;

public class QuestChannels : GameEventChannelCollection<PitQuest>
{
    public QuestChannels(PitQuest quest) : base(quest)
    {
        Add(GameEventChannelType.Quest);
    }
}
