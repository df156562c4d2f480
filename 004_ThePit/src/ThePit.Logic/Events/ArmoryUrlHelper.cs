/*
 * Builds web addresses on the game's armory site for guilds, items, fighters, players, dungeons
 * and quests. Each address includes PitConstants.ServerId, so the same object id resolves
 * separately for each server. GetLink is the public entry point: it picks a private builder for
 * each type from the object's runtime type.
 */
using System;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Events
{
    public static class ArmoryUrlHelper
    {
        public const int FighterDefaultPortraitVersion = 0;

        public const string ArmoryUrl = "https://www.gamesite.example/dire/armory/";
        public const string ItemIconsUrl = "https://files.gamesite.example/hodassets/web/items/processed/";
        public const string ActivePortraitUrl = "https://www.gamesite.example/dire/portraits/";
        public const string FighterDefaultPortraitUrl = "https://files.gamesite.example/hodassets/defaultportraits/";

        public static string GetPortrait(PitGuild guild)
        {
            // A portrait address is the portrait base, then the server id, then the guild's
            // portrait file name.
            return ActivePortraitUrl + PitConstants.ServerId + "/" + guild.PortraitFileName;
        }
        public static string GetIcon(PitItem item)
        {
            // The icon file name is used as a format string. A {0} in it is replaced by an
            // underscore followed by the rarity's string form, a name without {0} comes back
            // unchanged, and stray braces make String.Format throw FormatException.
            string url = ItemIconsUrl + item.IconFileName;
            return String.Format(url, "_" + item.Rarity);
        }
        public static string GetIcon(PitFighter fighter)
        {
            string url = ItemIconsUrl + fighter.IconFileName;
            return String.Format(url, "_" + fighter.Rarity);
        }
        /// <summary>
        /// Type tests run in a fixed order and the first match wins. Any other PitObject, or null,
        /// returns null.
        /// </summary>
        public static string GetLink(PitObject obj)
        {
            if (obj is PitItem)
            {
                return GetLink((PitItem)obj);
            }

            if (obj is PitFighter)
            {
                return GetLink((PitFighter)obj);
            }

            if (obj is PitPlayer)
            {
                return GetLink((PitPlayer)obj);
            }

            if (obj is PitGuild)
            {
                return GetLink((PitGuild)obj);
            }

            if (obj is PitDungeon)
            {
                return GetLink((PitDungeon)obj);
            }

            if (obj is PitQuest)
            {
                return GetLink((PitQuest)obj);
            }

            return null;
        }
        /// <summary>
        /// Each per-type link is the armory base, a type segment, the server id and the object id,
        /// ending with a slash.
        /// </summary>
        private static string GetLink(PitFighter value)
        {
            return "https://www.gamesite.example/dire/armory/fighter/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
        private static string GetLink(PitPlayer value)
        {
            return "https://www.gamesite.example/dire/armory/player/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
        private static string GetLink(PitItem value)
        {
            return "https://www.gamesite.example/dire/armory/item/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
        private static string GetLink(PitGuild value)
        {
            return "https://www.gamesite.example/dire/armory/guild/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
        private static string GetLink(PitDungeon value)
        {
            return "https://www.gamesite.example/dire/armory/dungeon/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
        private static string GetLink(PitQuest value)
        {
            return "https://www.gamesite.example/dire/armory/quest/" + PitConstants.ServerId + "/" + value.Id + "/";
        }
    }
}
