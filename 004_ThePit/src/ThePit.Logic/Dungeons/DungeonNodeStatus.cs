/*
 * Unexplored is value 0, so a node whose status is never set counts as unexplored.
 */
namespace ThePit.Logic.Dungeons
{
    public enum DungeonNodeStatus
    {
        Unexplored,
        Encountered,
        Explored,
        BlockedNoExit,
        BlockedWithExit
    }
}
