/*
 * Event channels grouped by scope: world, battle and quest, then player, guild, fighter and item
 * groups, each group opening with an All member. World is value 0, the default.
 */
namespace ThePit.Logic.Events
{
    public enum GameEventChannelType
    {
        World,
        Battle,
        Quest,

        PlayerAll,
        PlayerGuild,
        PlayerMoney,
        PlayerItems,
        PlayerFighters,
        PlayerCombat,

        GuildAll,
        GuildMembers,
        GuildCombat,
        GuildChat,

        FighterAll,
        FighterMoney,
        FighterItems,
        FighterCombat,

        ItemAll,
        ItemMoney,
        ItemFighters,
        ItemCombat
    }
}
