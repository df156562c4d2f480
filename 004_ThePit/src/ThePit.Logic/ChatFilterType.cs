/*
 * Names the kinds of chat channel and event feed that chat messages can be filtered by.
 */
namespace ThePit.Logic
{
    public enum ChatFilterType
    {
        Debug,
        Server,
        World,
        Dungeon,
        Guild,
        Market,
        
        Battle,
        Team,
        Private,

        MinorEvent,
        MajorEvent,
        BattleEvent,
        DungeonEvent,
    }
}
