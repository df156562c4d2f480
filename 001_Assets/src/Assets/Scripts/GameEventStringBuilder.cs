/*
 * Turns a game event into one colored rich-text chat line, plus the objects its links point to.
 * Parse has the event write its message through the Append overloads into a shared StringBuilder.
 * It then hands the text to ChatLinkHelper.Discover with this instance as the link handler. Each
 * On* callback looks up the linked object on the client, swaps the raw link text for a colored
 * <link> tag or a placeholder, and records the object with its position. The recorded objects are
 * sorted by position and returned, and the line is highlighted when it mentions the local player.
 * All working state lives in fields that Parse resets, so one instance handles one Parse at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using Brarator.Unity;
using UnityEngine;

public class GameEventStringBuilder : IGameEventStringBuilder, IChatLinkHandler
{
    /// <summary>
    /// Pairs a linked object with the index of its raw link text in the unparsed message; instances
    /// are pooled and reused across Parse calls.
    /// </summary>
    private class LinkSortObj : IComparable<LinkSortObj>
    {
        public object Value;
        public int Index;

        public LinkSortObj()
        { }

        /// <summary>
        /// Orders by Index ascending: this.Index 5 against other.Index 3 returns 1, so after Sort
        /// the link objects follow their order of appearance in the text.
        /// </summary>
        public int CompareTo(LinkSortObj other)
        {
            if (other.Index == this.Index)
            { return 0; }
            return other.Index < this.Index ? 1 : (-1);
        }
    }

    private const string LINK = "<link>";
    private const string BR_LINK = "</link>";
    private const string BR_COLOR = "</color>";

    private string _originalText;
    private string _parsedText;
    private IPitClient _client;
    private PitPlayer _myPlayer;
    /// <summary>
    /// Receives the Append output for the current Parse and is emptied in Parse's finally block.
    /// </summary>
    private readonly StringBuilder _sb = new StringBuilder(1024);
    private readonly List<LinkSortObj> _sortObjs = new List<LinkSortObj>();
    /// <summary>
    /// Holds LinkSortObj instances handed back at the end of each Parse so later parses reuse them
    /// instead of allocating new ones.
    /// </summary>
    private readonly Stack<LinkSortObj> _sortObjPool = new Stack<LinkSortObj>();

    public string Parse(IPitClient client, GameEventArgs e, out object[] linkObjs)
    {
        try
        {
            _client = client;
            _myPlayer = _client == null ? null : _client.MyPlayer;
            // The event writes its message through this builder's Append methods, filling _sb.
            e.GetLogMessage(client, this);
            _originalText = _sb.ToString();
            _parsedText = _originalText;
            // _originalText stays unchanged, so the index and length passed to the On* callbacks
            // keep pointing at the right raw text while _parsedText is being rewritten.
            ChatLinkHelper.Discover(_originalText, this, true);
            _sortObjs.Sort();
            linkObjs = _sortObjs.Select(o => o.Value).ToArray();

            string message = GetColorTag(UiManager.GetColor(e.Filter)) + _parsedText + BR_COLOR;
            if (_myPlayer != null)
            {
                // The mention check ignores case: for a player named Bob, "hi @BOB there" matches
                // through "@bob ", as does a message ending in "@bob", while "@bobby" does not
                // match.
                var p = _originalText.ToLower();
                var n = "@" + _myPlayer.Name;
                n = n.ToLower();
                if (p.Contains(n + " ") || p.EndsWith(n) || p.Equals(n))
                {
                    // A mention gets a red "!@ " prefix and the whole colored message in bold.
                    return GetColorTag(Color.red) + "!@ </color><b>" + message + "</b>";
                }
            }
            return message;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            linkObjs = new object[0];
            return "ERROR";
        }
        finally
        {
            _client = null;
            _originalText = null;
            _parsedText = null;
            foreach (var o in _sortObjs)
            {
                o.Value = null;
                _sortObjPool.Push(o);
            }
            _sortObjs.Clear();
            _sb.Length = 0;
        }
    }

    public void Append(string value)
    {
        if (!string.IsNullOrEmpty(value))
        { _sb.Append(value); }
    }
    /// <summary>
    /// Formats with group separators and no decimals: 1234567 becomes 1,234,567 under a culture
    /// that groups with commas.
    /// </summary>
    public void Append(int value)
    {
        _sb.Append(value.ToString("#,0"));
    }
    /// <summary>
    /// Always one decimal with grouping: 1234.56 becomes 1,234.6.
    /// </summary>
    public void Append(float value)
    {
        _sb.Append(value.ToString("#,0.0"));
    }
    /// <summary>
    /// Appends the entity's ChatLink text, which Discover later finds and the matching On* handler
    /// replaces.
    /// </summary>
    public void Append(PitPlayer value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitFighter value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitItem value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitGuild value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitQuest value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitDungeon value)
    {
        _sb.Append(value.ChatLink);
    }

    public override string ToString()
    {
        return _sb.ToString();
    }

    /// <summary>
    /// Replace swaps every occurrence of the raw text. If the same link appears twice, the first
    /// callback rewrites both and the second finds nothing left, though each still records an
    /// entry. An unknown id becomes a placeholder and adds no link object.
    /// </summary>
    public void OnPlayer(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitPlayer player;
        if (_client.Players.TryGetValue(id, out player))
        {
            _sortObjs.Add(GetSortObj(player, linkTextIndex));
            var valueText = GetLinkTag(player);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "[?PLAYER?]");
        }
    }
    public void OnFighter(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitFighter fighter;
        if (_client.Fighters.TryGetValue(id, out fighter))
        {
            _sortObjs.Add(GetSortObj(fighter, linkTextIndex));
            var valueText = GetLinkTag(fighter);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "[?FIGHTER?]");
        }
    }
    public void OnItem(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitItem item;
        if (_client.Items.TryGetValue(id, out item))
        {
            _sortObjs.Add(GetSortObj(item, linkTextIndex));
            var valueText = GetLinkTag(item);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "[?ITEM?]");
        }
    }
    public void OnGuild(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitGuild guild;
        if (_client.Guilds.TryGetValue(id, out guild))
        {
            _sortObjs.Add(GetSortObj(guild, linkTextIndex));
            var valueText = GetLinkTag(guild);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "<?GUILD?>");
        }
    }
    public void OnQuest(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitQuest quest;
        if (_client.Quests.TryGetValue(id, out quest))
        {
            _sortObjs.Add(GetSortObj(quest, linkTextIndex));
            var valueText = GetLinkTag(quest);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "!?QUEST?!");
        }
    }
    /// <summary>
    /// Works like the other handlers, but the squad's shown name depends on the local player, so
    /// _myPlayer is passed to GetLinkTag.
    /// </summary>
    public void OnSquad(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitSquad squad;
        if (_client.Squads.TryGetValue(id, out squad))
        {
            _sortObjs.Add(GetSortObj(squad, linkTextIndex));
            var valueText = GetLinkTag(_myPlayer, squad);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "[?SQUAD?]");
        }
    }
    public void OnDungeon(int id, int linkTextIndex, int linkTextLength)
    {
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        PitDungeon dungeon;
        if (_client.Dungeons.TryGetValue(id, out dungeon))
        {
            _sortObjs.Add(GetSortObj(dungeon, linkTextIndex));
            var valueText = GetLinkTag(dungeon);
            _parsedText = _parsedText.Replace(rawText, valueText);
        }
        else
        {
            _parsedText = _parsedText.Replace(rawText, "[?DUNGEON?]");
        }
    }

    public void OnUrl(string url, int linkTextIndex, int linkTextLength)
    {
        url = url.Trim();
        while (url.Contains("https://https://"))
        { url = url.Replace("https://https://", "https://"); }
        while (url.Contains("http://http://"))
        { url = url.Replace("http://http://", "http://"); }
        while (url.Contains("https://http://"))
        { url = url.Replace("https://http://", "https://"); }
        while (url.Contains("http://https://"))
        { url = url.Replace("http://https://", "http://"); }
        var rawText = _originalText.Substring(linkTextIndex, linkTextLength);
        var urlChatLink = new UrlChatLink(url);
        _sortObjs.Add(GetSortObj(urlChatLink, linkTextIndex));
        string displayUrl = url.ToLower().Replace("http://", string.Empty).Replace("https://", string.Empty).Replace("www.", string.Empty);
        if (displayUrl.Length > 30)
        { displayUrl = displayUrl.Substring(0, 30) + " ..."; }
        var valueText = "<link><u>" + GetColorTag(UiManager.Instance.UrlColor) + "[LINK " + displayUrl + "</color>]</u></link>";
        _parsedText = _parsedText.Replace(rawText, valueText);
    }

    /// <summary>
    /// Takes a pooled object when one exists and overwrites both its fields.
    /// </summary>
    private LinkSortObj GetSortObj(object obj, int index)
    {
        var sortObj = _sortObjPool.Count == 0 ? new LinkSortObj() : _sortObjPool.Pop();
        sortObj.Value = obj;
        sortObj.Index = index;
        return sortObj;
    }

    /// <summary>
    /// Staff members are shown in green between double bars; other players use their UiManager
    /// color and square brackets. Guilds and quests below use angle brackets and dashes instead.
    /// </summary>
    private static string GetLinkTag(PitPlayer value)
    {
        if (value.StaffMember)
        { return LINK + GetColorTag(Color.green) + "||" + value.Name + "||</color></link>"; }
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color></link>";
    }
    private static string GetLinkTag(PitFighter value)
    {
        return LINK + GetColorTag(UiManager.GetBattleColor(value)) + "[" + value.Name + "]</color></link>";
    }
    private static string GetLinkTag(PitDungeon value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color></link>";
    }
    private static string GetLinkTag(PitGuild value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "<" + value.Name + "></color></link>";
    }
    private static string GetLinkTag(PitQuest value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "-" + value.Name + "-</color></link>";
    }
    private static string GetLinkTag(PitPlayer myPlayer, PitSquad value)
    {
        string displayName = value.GetDisplayName(myPlayer);
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + displayName + "]</color></link>";
    }
    private static string GetLinkTag(PitItem value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color></link>";
    }

    /// <summary>
    /// Builds a TextMeshPro color tag from RGB only, with alpha dropped: Color.red converts to
    /// 255,0,0 and gives &lt;#FF0000&gt;.
    /// </summary>
    private static string GetColorTag(Color32 value)
    {
        return "<#" + value.r.ToString("X2") + value.g.ToString("X2") + value.b.ToString("X2") + ">";
    }
}
