/*
 * Describes event channels and gives each channel type a display label. GameEventChannel pairs a
 * type with two strings. GetName maps each listed GameEventChannelType to a readable label,
 * grouped by owner kind: world-wide, player, guild, fighter or item.
 */
using System;
using NUtility.Shared;

namespace ThePit.Logic.Events
{
    public class GameEventChannel
    {
        /// <summary>
        /// A plain data holder; nothing here ties Name or Channel to the label that GetName
        /// returns.
        /// </summary>
        public GameEventChannelType Type { get; set; }
        public string Name { get; set; }
        public string Channel { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// Labels follow an "Owner - Scope" pattern for owned channels, while the three global
        /// types use a single word. Any value without a case throws EnumValueException rather than
        /// falling back to a default label.
        /// </summary>
        public static string GetName(this GameEventChannelType type)
        {
            switch (type)
            {
                case GameEventChannelType.World:
                    return "World";
                case GameEventChannelType.Battle:
                    return "Battle";
                case GameEventChannelType.Quest:
                    return "Quest";

                case GameEventChannelType.PlayerAll:
                    return "Player - All";
                case GameEventChannelType.PlayerGuild:
                    return "Player - Guild";
                case GameEventChannelType.PlayerMoney:
                    return "Player - Money";
                case GameEventChannelType.PlayerItems:
                    return "Player - Items";
                case GameEventChannelType.PlayerFighters:
                    return "Player - Fighters";
                case GameEventChannelType.PlayerCombat:
                    return "Player - Combat";

                case GameEventChannelType.GuildAll:
                    return "Guild - All";
                case GameEventChannelType.GuildMembers:
                    return "Guild - Members";
                case GameEventChannelType.GuildCombat:
                    return "Guild - Combat";
                case GameEventChannelType.GuildChat:
                    return "Guild - Chat";

                case GameEventChannelType.FighterAll:
                    return "Fighter - All";
                case GameEventChannelType.FighterMoney:
                    return "Fighter - Money";
                case GameEventChannelType.FighterItems:
                    return "Fighter - Items";
                case GameEventChannelType.FighterCombat:
                    return "Fighter - Combat";

                case GameEventChannelType.ItemAll:
                    return "Item - All";
                case GameEventChannelType.ItemMoney:
                    return "Item - Money";
                case GameEventChannelType.ItemFighters:
                    return "Item - Fighters";
                case GameEventChannelType.ItemCombat:
                    return "Item - Combat";

                default:
                    throw new EnumValueException();
            }
        }
    }
}
