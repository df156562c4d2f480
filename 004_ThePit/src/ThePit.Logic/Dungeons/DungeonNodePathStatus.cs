/*
 * Path states between dungeon nodes; Blocked is value 0, so an unset status reads as Blocked.
 */
namespace ThePit.Logic.Dungeons
{
    public enum DungeonNodePathStatus
    {
        Blocked,
        Open,
        EnemyGuard,
        AllyGuard
    }
}
