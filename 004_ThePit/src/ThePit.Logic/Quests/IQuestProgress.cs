/*
 * Holds one quest's progress as four integer counters and a completion flag.
 */
namespace ThePit.Logic.Quests
{
    public interface IQuestProgress
    {
        int QuestId { get; set; }
        int Minion { get; set; }
        int Officer { get; set; }
        int Leader { get; set; }
        int Deity { get; set; }
        bool IsComplete { get; set; }
    }
}
