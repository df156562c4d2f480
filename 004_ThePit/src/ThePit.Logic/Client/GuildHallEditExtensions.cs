/*
 * Extension methods that turn a GuildHallEdit, together with the selected direction and map, into
 * a display label and a silver cost. Both methods throw EnumValueException for any value outside
 * the four known cases. A negative cost is a refund, and int.MaxValue marks an edit that cannot be
 * made.
 */
using NUtility.Shared;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Client
{
    public static class Extensions
    {
        public static string GetDescription(this GuildHallEdit edit, Direction dir, MapType map)
        {
            switch (edit)
            {
                case GuildHallEdit.TogglePath:
                    return $"Toggle Path {dir.GetName()}";
                case GuildHallEdit.SwapRoom:
                    return $"Swap Room {dir.GetName()}";
                case GuildHallEdit.DestroyRoom:
                    return $"Destroy Room {dir.GetName()}";
                case GuildHallEdit.BuildRoom:
                    // Only BuildRoom uses the map in its label.
                    return $"Build {map.GetName()} {dir.GetName()}";
                default:
                    throw new EnumValueException();
            }
        }

        public static int GetCost(this GuildHallEdit edit, DungeonNode myNode, Direction selectedDir, MapType selectedMap)
        {
            switch (edit)
            {
                case GuildHallEdit.TogglePath:
                    return SilverCost.GUILDHALL_MOD_PATH;
                case GuildHallEdit.SwapRoom:
                    return SilverCost.GUILDHALL_MOD_SWAP_ROOM;
                case GuildHallEdit.DestroyRoom:
                    var neighbor = myNode.GetNeighbor(selectedDir);
                    // When there is no neighbor, or it is disabled, has no exit, or cannot be
                    // edited, int.MaxValue is returned as a cost no balance can meet.
                    if (neighbor == null || neighbor.IsDisabled || !neighbor.HasExit || !neighbor.CanGuildHallEdit)
                        return int.MaxValue;

                    // A refund of 80% of the neighbor's build cost, negated. Multiplying before
                    // dividing keeps integer precision: a build cost of 99 gives -7920 / 100 =
                    // -79, truncated toward zero.
                    return -SilverCost.GetGuildHallBuildCost(neighbor.Map) * 80 / 100;
                case GuildHallEdit.BuildRoom:
                    return SilverCost.GetGuildHallBuildCost(selectedMap);
                default:
                    throw new EnumValueException();
            }
        }
    }
}
