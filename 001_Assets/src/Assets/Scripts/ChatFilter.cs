/*
 * Holds one visibility flag per chat channel or event kind and answers whether a ChatFilterType
 * should be shown. Set(filter) loads a preset for a tab. The World, Dungeon, Guild, Market and
 * Battle presets show their own channel plus Server, MajorEvent and Private, and Team uses the
 * Battle preset. Any other type turns every flag on. IsVisible and Set(filter, value) map each
 * type to its flag. Debug is never visible and cannot be set, and a value with no case throws
 * EnumValueException.
 */
using UnityEngine;
using ThePit.Logic;
using NUtility.Shared;

[System.Serializable]
public class ChatFilters
{
    /// <summary>
    /// All flags default to true, matching FilterEventLog, so a new instance shows every type
    /// except Debug.
    /// </summary>
    public bool Server = true;
    public bool World = true;
    public bool Dungeon = true;
    public bool Guild = true;
    public bool Market = true;
    public bool Battle = true;
    public bool Team = true;
    public bool MinorEvent = true;
    public bool MajorEvent = true;
    public bool Private = true;
    public bool DungeonEvent = true;
    public bool BattleEvent = true;

    /// <summary>
    /// Sets this instance to the complement of other, flag by flag. Passing this same instance
    /// flips every flag in place.
    /// </summary>
    public void Invert(ChatFilters other)
    {
        Server = !other.Server;
        World = !other.World;
        Dungeon = !other.Dungeon;
        Guild = !other.Guild;
        Market = !other.Market;
        Battle = !other.Battle;
        Team = !other.Team;
        MinorEvent = !other.MinorEvent;
        MajorEvent = !other.MajorEvent;
        Private = !other.Private;
        DungeonEvent = !other.DungeonEvent;
        BattleEvent = !other.BattleEvent;
    }

    /// <summary>
    /// The default branch runs FilterEventLog. An unlisted type such as Server or Private therefore
    /// turns on every flag instead of throwing.
    /// </summary>
    public void Set(ChatFilterType filter)
    {
        switch (filter)
        {
            default:
                FilterEventLog();
                break;
            case ChatFilterType.World:
                FilterWorld();
                break;
            case ChatFilterType.Dungeon:
                FilterDungeon();
                break;
            case ChatFilterType.Guild:
                FilterGuild();
                break;
            case ChatFilterType.Market:
                FilterMarket();
                break;
            case ChatFilterType.Battle:
            // Team shares the Battle preset, which turns on both Battle and Team.
            case ChatFilterType.Team:
                FilterBattle();
                break;
        }
    }

    /// <summary>
    /// Turns on all twelve flags. IsVisible still hides Debug because Debug has no flag.
    /// </summary>
    public void FilterEventLog()
    {
        Server = true;
        World = true;
        Dungeon = true;
        Guild = true;
        Market = true;
        Battle = true;
        Team = true;
        MinorEvent = true;
        MajorEvent = true;
        Private = true;
        DungeonEvent = true;
        BattleEvent = true;
    }

    /// <summary>
    /// Every tab preset keeps Server, MajorEvent and Private on and MinorEvent, DungeonEvent and
    /// BattleEvent off. Only the channel flags differ between presets.
    /// </summary>
    public void FilterWorld()
    {
        Server = true;
        World = true;
        Dungeon = false;
        Guild = false;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterDungeon()
    {
        Server = true;
        World = false;
        Dungeon = true;
        Guild = false;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        // The Dungeon preset still hides DungeonEvent, so dungeon event lines do not appear in
        // that tab.
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterGuild()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = true;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterMarket()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = false;
        Market = true;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterBattle()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = false;
        Market = false;
        Battle = true;
        Team = true;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    /// <summary>
    /// ChatEventLog calls this for each incoming event, so a type value with no case throws at that
    /// point.
    /// </summary>
    public bool IsVisible(ChatFilterType filter)
    {
        switch (filter)
        {
            default:
                throw new EnumValueException();
            case ChatFilterType.Debug:
                return false;

            case ChatFilterType.Server:
                return Server;

            case ChatFilterType.World:
                return World;

            case ChatFilterType.Dungeon:
                return Dungeon;

            case ChatFilterType.Guild:
                return Guild;

            case ChatFilterType.Market:
                return Market;

            case ChatFilterType.Battle:
                return Battle;

            case ChatFilterType.Team:
                return Team;

            case ChatFilterType.MinorEvent:
                return MinorEvent;

            case ChatFilterType.MajorEvent:
                return MajorEvent;

            case ChatFilterType.Private:
                return Private;

            case ChatFilterType.BattleEvent:
                return BattleEvent;

            case ChatFilterType.DungeonEvent:
                return DungeonEvent;
        }
    }

    /// <summary>
    /// Mirrors IsVisible: setting Debug is ignored, so it stays hidden, and unknown values throw.
    /// </summary>
    public void Set(ChatFilterType filter, bool value)
    {
        switch (filter)
        {
            default:
                throw new EnumValueException();
            case ChatFilterType.Debug:
                return;

            case ChatFilterType.Server:
                Server = value;
                return;

            case ChatFilterType.World:
                World = value;
                return;

            case ChatFilterType.Dungeon:
                Dungeon = value;
                return;

            case ChatFilterType.Guild:
                Guild = value;
                return;

            case ChatFilterType.Market:
                Market = value;
                return;

            case ChatFilterType.Battle:
                Battle = value;
                return;

            case ChatFilterType.Team:
                Team = value;
                return;

            case ChatFilterType.MinorEvent:
                MinorEvent = value;
                return;

            case ChatFilterType.MajorEvent:
                MajorEvent = value;
                return;

            case ChatFilterType.Private:
                Private = value;
                return;

            case ChatFilterType.BattleEvent:
                BattleEvent = value;
                return;

            case ChatFilterType.DungeonEvent:
                DungeonEvent = value;
                return;
        }
    }
}
