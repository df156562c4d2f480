/*
 * Squad activity states: idle and guarding variants, fighting, searching, status effects, plain
 * and relic movement in four directions, and several others. NULL is 0. Directions follow the same
 * N, S, E, W order that FighterAction uses.
 */
namespace ThePit.Logic.Dungeons
{
    public enum SquadAction
    {
        NULL,
        IdleNotGuarding,
        IdleAndGuarding,
        Attacking,
        FightingNotGuarding,
        FightingAndGuarding,
        Searching,
        ExitWorldMap,
        Resting,

        Confused,
        Terrified,
        Puzzled,

        MovingNorth,
        MovingSouth,
        MovingEast,
        MovingWest,

        MovingRelicNorth,
        MovingRelicSouth,
        MovingRelicEast,
        MovingRelicWest,

        StartingGuard,
        LoggingOut,
        Gathering
    }
}
