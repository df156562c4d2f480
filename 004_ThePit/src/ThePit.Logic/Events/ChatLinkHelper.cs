/*
 * Finds URLs and bracketed object links such as "[ITEM#42]" in chat text and reports each one to
 * an IChatLinkHandler as a value plus a start offset and length. Matching runs on an uppercased
 * copy of the text, so it ignores case. Discover uses two private scanners. Each scanner returns
 * the position just past its match through an out parameter, and the next call resumes from there.
 * GetLink builds the same tag format in reverse from a game object, so tags it produces can be
 * found again by Discover.
 */
using NUtility.Shared;
using System;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Events
{
    public static class ChatLinkHelper
    {
        /// <summary>
        /// Written in uppercase because they are matched against the uppercased copy of the text.
        /// </summary>
        private static readonly string[] URL_HEADERS = { "HTTP://", "HTTPS://", "WWW." };

        /// <summary>
        /// One shared cap on object links across all kinds; URLs do not count toward it.
        /// </summary>
        private const int MAX_CHAT_LINKS = 8;

        /// <summary>
        /// A full tag is one of these prefixes, then a decimal id, then "]".
        /// </summary>
        private const string ChatLinkPlayer = "[PLAYER#";
        private const string ChatLinkFighter = "[FIGHTER#";
        private const string ChatLinkItem = "[ITEM#";
        private const string ChatLinkGuild = "[GUILD#";
        private const string ChatLinkDungeon = "[DUNGEON#";
        private const string ChatLinkSquad = "[SQUAD#";
        private const string ChatLinkQuest = "[QUEST#";

        /// <summary>
        /// Handler calls are grouped by kind rather than in text order. All URLs come first, then
        /// players, fighters, items, guilds, dungeons, quests and squads. Once the link cap is
        /// reached, later kinds are never scanned.
        /// </summary>
        public static void Discover(string originalText, IChatLinkHandler handler, bool testUrls)
        {
            int chatCounter = 0;
            int tagIndex, tagLength;
            // All searching uses this uppercased copy. Offsets found here are used to cut from
            // originalText, which assumes ToUpper keeps every character position unchanged.
            string modifiedText = originalText.ToUpper();

            if (testUrls)
            {
                // URLs
                string url;
                foreach (var urlHeader in URL_HEADERS)
                {
                    tagIndex = 0;
                    url = ExtractNextUrl(urlHeader, modifiedText, tagIndex, out tagIndex, out tagLength);
                    while (!string.IsNullOrEmpty(url))
                    {
                        // After the call, tagIndex points just past the URL, so tagIndex -
                        // tagLength is its start. The substring is taken from the original text to
                        // keep its casing.
                        handler.OnUrl(originalText.Substring(tagIndex - tagLength, tagLength), tagIndex - tagLength, tagLength);
                        url = ExtractNextUrl(urlHeader, modifiedText, tagIndex, out tagIndex, out tagLength);
                    }
                }
            }

            // Links
            tagIndex = 0;
            // int.MinValue ends the loop. It is returned when no tag is left and also when a tag's
            // id does not parse, so a malformed tag stops the scan for that kind even if valid
            // tags follow it.
            int itemId = ExtractNextId(ChatLinkPlayer, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                // The post-increment checks the count before handling the link. Calls with counter
                // 0 to 7 go through, and the ninth link overall sees 8 >= 8 and leaves the method.
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnPlayer(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkPlayer, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkFighter, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnFighter(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkFighter, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkItem, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnItem(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkItem, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkGuild, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnGuild(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkGuild, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkDungeon, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnDungeon(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkDungeon, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkQuest, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnQuest(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkQuest, modifiedText, tagIndex, out tagIndex, out tagLength);
            }

            tagIndex = 0;
            itemId = ExtractNextId(ChatLinkSquad, modifiedText, tagIndex, out tagIndex, out tagLength);
            while (itemId != int.MinValue)
            {
                if (chatCounter++ >= MAX_CHAT_LINKS)
                    return;
                handler.OnSquad(itemId, tagIndex - tagLength, tagLength);
                itemId = ExtractNextId(ChatLinkSquad, modifiedText, tagIndex, out tagIndex, out tagLength);
            }
        }

        private static string ExtractNextUrl(string httpTest, string text, int oldIndex, out int index, out int tagLength)
        {
            index = text.IndexOf(httpTest, oldIndex, StringComparison.Ordinal);
            if (index < 0 || index >= text.Length)
            {
                // Not found or already at end.
                tagLength = 0;
                return null;
            }

            int endIndex = text.IndexOf(" ", index, StringComparison.Ordinal);
            var url = endIndex >= 0 ? text.Substring(index, endIndex - index) : text.Substring(index);
            tagLength = url.Length;

            // Moves past the URL so the next search starts after it, which keeps the caller's loop
            // from finding the same match forever.
            index = index + tagLength;
            return url;
        }

        /// <summary>
        /// Parses one "[PREFIX#id]" tag. For example, in "HI [ITEM#42] X", the header is at 3, the
        /// id starts at 9 and "]" is at 11. The id is "42", tagLength is 6 + 2 + 1 = 9, and index
        /// becomes 12, so the caller's start offset is 12 - 9 = 3.
        /// </summary>
        private static int ExtractNextId(string header, string text, int oldIndex, out int index, out int tagLength)
        {
            index = text.IndexOf(header, oldIndex, StringComparison.Ordinal);
            if (index < 0)
            {
                // Not found.
                tagLength = 0;
                return int.MinValue;
            }

            int idIndex = index + header.Length;
            // Covers a header sitting at the very end of the text with nothing after it.
            if (idIndex >= text.Length)
            {
                // Out of bounds
                tagLength = 0;
                return int.MinValue;
            }

            // The search starts at the header. No prefix contains "]", so the first "]" found is
            // at or after idIndex. "[ITEM#]" gives an empty id string, which fails to parse.
            int idEndIndex = text.IndexOf("]", index, StringComparison.Ordinal);
            if (idEndIndex < 0)
            {
                // Invalid tag.
                tagLength = 0;
                return int.MinValue;
            }

            var idString = text.Substring(idIndex, idEndIndex - idIndex);
            tagLength = header.Length + idString.Length + 1;

            // index moves past the tag even when parsing fails, though the caller stops its loop
            // on the int.MinValue result.
            index = index + tagLength;

            int id;
            // int.TryParse allows a sign and surrounding spaces, so "[ITEM#-3]" and "[ITEM# 5]"
            // both yield ids.
            if (int.TryParse(idString, out id)) return id;
            return int.MinValue;
        }

        /// <summary>
        /// Dispatches on the runtime type, and the first matching check wins. A null or unlisted
        /// object gives null.
        /// </summary>
        public static string GetLink(PitObject obj)
        {
            if (obj is PitItem) return GetLink((PitItem)obj);
            if (obj is PitFighter) return GetLink((PitFighter)obj);
            if (obj is PitPlayer) return GetLink((PitPlayer)obj);
            if (obj is PitGuild) return GetLink((PitGuild)obj);
            if (obj is PitDungeon) return GetLink((PitDungeon)obj);
            if (obj is PitQuest) return GetLink((PitQuest)obj);
            if (obj is PitSquad) return GetLink((PitSquad)obj);
            return null;
        }

        private static string GetLink(PitFighter value)
        {
            // Builds the form Discover reads back, for example "[FIGHTER#17]" for Id 17.
            return string.Concat(ChatLinkFighter, value.Id, "]");
        }
        private static string GetLink(PitPlayer value)
        {
            return string.Concat(ChatLinkPlayer, value.Id, "]");
        }
        private static string GetLink(PitItem value)
        {
            return string.Concat(ChatLinkItem, value.Id, "]");
        }
        private static string GetLink(PitGuild value)
        {
            return string.Concat(ChatLinkGuild, value.Id, "]");
        }
        private static string GetLink(PitDungeon value)
        {
            return string.Concat(ChatLinkDungeon, value.Id, "]");
        }
        private static string GetLink(PitQuest value)
        {
            return string.Concat(ChatLinkQuest, value.Id, "]");
        }
        private static string GetLink(PitSquad value)
        {
            return string.Concat(ChatLinkSquad, value.Id, "]");
        }
    }
}
