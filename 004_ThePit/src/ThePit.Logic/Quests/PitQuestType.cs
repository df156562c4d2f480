/*
 * Classifies quests by scope. NULL, the zero default, means no type.
 */
namespace ThePit.Logic.Quests
{
    public enum PitQuestType : int
    {
        NULL,
        Solo,
        Guild,
        Community
    }
}
