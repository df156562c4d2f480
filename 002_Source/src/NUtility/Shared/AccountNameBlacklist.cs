/*
 * Holds a fixed list of reserved lowercase words and checks whether a proposed account name
 * matches one of them. IsNameAllowed lowercases and trims the input, then rejects it only when it
 * equals a list entry exactly, so names that merely contain a listed word still pass.
 */
using System;
using System.Linq;

namespace NUtility.Shared
{
    public static class AccountNameBlacklist
    {
        /// <summary>
        /// Every entry is lowercase with no surrounding spaces, which the check relies on because
        /// only the input is normalized. A word listed twice has no extra effect, since any single
        /// match rejects the name.
        /// </summary>
        public static readonly string[] Values = new[]       
{
    "console", "server", "debug", "world", "universe", "chat", "all", "login",
    "dungeon", "map", "combat", "sector", "local", "dungeonmaster", "quest", "guild", "battle",
    "cult", "event", "dm", "master", "brarator", "whalesong", "team", "private",
    "mod", "staff", "moderator", "admin", "developer", "dev", "administrator", 
    "help", "contact", "market", "sale", "buy", "orders",
    "blackdollar", "blackdollars", "silver", "silvers", "fighter",
    "info", "wiki", "fight", "fighter", "game", "gamemaster", "kill", "superuser", "hardcore",
    "bot", "test", "gm", "dire", "tib", "gearmancer", "sb", "hod",
    "officer", "officers", "leader", "leaders",
    "minion", "minions", "follower", "followers", "commander", "commanders",
    "com", "com0", "com1", "com2", "com3", "com4", "com5", "com6", "com7", "com8", "com9",
    "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9",
    "pif", "con", "nul", "null", "prn", "ini", "txt", "zip", "exe",
    "invalid", "unknown", "error", "bad", "png", "jpg", "pdf", "bat", "gif", "html",
    "http", "https", "file", "url", "code", "quote", "bold", "cmd", "rf", "rm", "del", "delete",
    "home", "alt", "ctrl", "xp", "who", "info", "google", "apple", "steam",
    "send", "tp", "password", "device", "rank", "silence", "ban", "banned",
    "loc", "scam", "casino", "halt", "cheater", "qq", "account",
    "contest", "event", "bet", "invite", "kick", "promote", "demote", "space",
    "leave", "recall", "join", "deploy", "alliance", "corp", "corporation", "lair", "squad",
    "player", "user", "withdraw", "deposit", "bank", "motd", "unlock", "gift", "power",
    "claim", "gift", "skull", "skulls", "reward", "super", "hide", "create", "faction",
    "repair", "show", "rep", "member", "members", "recruit", "recruits", "newbie",
    "npc", "ai", "computer", "dice", "purge", "rename", "trivia", "answer", "prize",
    "transfer", "script", "echo", "manager", "programmer", "artist"
};


        public static bool IsNameAllowed(string name)
        {
            // ToLower uses the current culture, and a null name throws here. For example, "  Admin
            // " becomes "admin", which is listed, so the result is false, while "admin1" is not
            // listed and returns true.
            name = name.ToLower().Trim();
            return Values.All(o => !o.Equals(name));
        }
    }
}
