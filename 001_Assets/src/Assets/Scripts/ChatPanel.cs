/*
 * Runs the chat window: an input bar that picks a channel and sends messages, a main scroll of
 * recent chat lines for that channel, a smaller sticky area of events the channel hides, and a
 * paged list of players tied to the channel. ChatInputBar owns the current channel and its
 * ChatFilters and reports changes through OnChannelChanged. ChatPanel uses that callback to
 * recolor itself and to rebuild the sticky filter as the inverse of the channel filter. A chat
 * event visible in the current filter sets a flag that makes the next update refresh at once.
 * Otherwise the player list and lines are refreshed every 20th frame.
 */
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatInputBar : Brarator.Unity.SbBehaviour
{
    public Brarator.Unity.SbTextInput InputControl;
    public TextMeshProUGUI ChannelButtonText;
    public Image ChannelButtonIcon;
    /// <summary>
    /// Called after each channel change with the new channel and its updated filters.
    /// </summary>
    public System.Action<ChatFilterType, ChatFilters> OnChannelChanged;

    public string Title
    {
        get
        {
            // The four event types share one title, "Events"; any other channel shows its enum
            // name plus " Chat".
            switch (_channel)
            {
                case ChatFilterType.BattleEvent:
                case ChatFilterType.DungeonEvent:
                case ChatFilterType.MinorEvent:
                case ChatFilterType.MajorEvent:
                    return "Events";
                default:
                    return _channel + " Chat";
            }
        }
    }

    public ChatFilterType Channel
    {
        get => _channel;
        set => SetChannel(value);
    }

    public ChatFilters Filters => _filters;

    private ChatFilterType _channel;
    private readonly ChatFilters _filters = new ChatFilters();
    /// <summary>
    /// Index into the reply list, advanced by repeated reply clicks within the reset window.
    /// </summary>
    private int _lastReplyIndex;
    /// <summary>
    /// Time after which the next reply click starts again at the first reply target.
    /// </summary>
    private float _nextReplyResetTime;

    private void Start()
    {
        Channel = ChatFilterType.World;
        InputControl.OnSubmit = OnSend;
    }

    private void OnSend(string text)
    {
        // Sending a message ends the reply cycle, so the next reply click starts at the first
        // target.
        _nextReplyResetTime = 0f;
        if (string.IsNullOrEmpty(text)) return;
        // On a channel that is not a chat channel, such as an event view, messages go to World
        // chat.
        ClientManager.Client.DoChat(_channel.IsChatChannel() ? _channel : ChatFilterType.World, text);
    }

    /// <summary>
    /// Updates the filters before firing the callback, so listeners get filters that already match
    /// the new channel.
    /// </summary>
    private void SetChannel(ChatFilterType value)
    {
        this._channel = value;
        _filters.Set(value);

        InputControl.DeactivateInput();
        InputControl.PlaceholderText = Title;
        ChannelButtonText.text = Title;
        ChannelButtonIcon.sprite = DireSpriteManager.Get(_channel);

        OnChannelChanged?.Invoke(_channel, _filters);
    }

    public void PreparePrivate(string playerName)
    {
        // Opens the input with "/Name " already typed, the form used for private messages.
        InputControl.ActivateInput("/" + playerName + " ", false);
    }

    public void PreparePrivate(PitPlayer player)
    {
        PreparePrivate(player.Name);
    }

    public void LinkObject(PitObject value)
    {
        InputControl.ActivateInput(value.ChatLink, true);
    }

    public void OnClick_Reply()
    {
        var replyList = DireChatManager.GetChatReplyList();
        if (replyList == null || replyList.Length == 0)
        {
            PopupManager.Show("Chat Reply Failed", "You haven't had any private chat messages!" +
                                                   "\n\nUse /[PLAYER_NAME] [MESSAGE]" +
                                                   "\nExample: /Ozymandias Hello!");
            return;
        }

        // Clicks less than 5 seconds apart step through the reply targets: a click at 10s picks
        // index 0, one at 12s picks index 1, and a click at 17s or later goes back to 0.
        if (Time.time >= _nextReplyResetTime) _lastReplyIndex = 0;
        else _lastReplyIndex++;

        _nextReplyResetTime = Time.time + 5f;
        // Wraps past the end, so with 2 targets a third quick click goes back to the first.
        if (_lastReplyIndex >= replyList.Length) _lastReplyIndex = 0;

        PreparePrivate(replyList[_lastReplyIndex]);
    }

    public void OnClick_SelectChannel()
    {
        var panel = Brarator.Unity.PanelManager.ShowPanel<SelectChatChannelPanel>();
        panel.Set((type) => SetChannel(type));
    }
}

public class ChatPanel : DirePanelBase
{
    /// <summary>
    /// Number of hidden-channel events shown in the sticky area.
    /// </summary>
    public int MaxStickyLines = 12;
    public ChatPanelLine LinePrefab;
    public GameObject LineContainer;
    public ScrollRect LineScroll;
    public GameObject StickyLineContainer;
    public ChatInputBar Input;
    public ScrollRect PlayerListScroll;
    public GameObject PlayerListContainer;
    public ChatPanelPlayerButton PlayerButtonPrefab;
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;
    public TextMeshProUGUI PlayerPageText;
    public float DefaultFontSize;
    public Color32 BackgroundColorWorld;
    public Color32 BackgroundColorDungeon;
    public Color32 BackgroundColorBattle;
    public Color32 BackgroundColorTeam;
    public Color32 BackgroundColorGuild;
    public Color32 BackgroundColorMarket;
    public Image ChannelButtonForeground;
    public Image BackgroundImage;
    public Image BackgroundIcon;
    public Image ScrollLockIcon;

    /// <summary>
    /// Zero-based page of the player list, clamped when the list is rebuilt.
    /// </summary>
    private int _playerListPage;
    /// <summary>
    /// When set, the next update refreshes at once and the main chat scrolls to the newest line.
    /// </summary>
    private bool _newChatEvent;
    private bool _isScrolling;
    /// <summary>
    /// While set, the main chat lines stop refreshing; the sticky area still updates.
    /// </summary>
    private bool _scrollLock;

    private readonly List<ChatPanelPlayerButton> _playerButtons = new List<ChatPanelPlayerButton>();
    private readonly List<ChatPanelLine> _lineElements = new List<ChatPanelLine>();
    private readonly List<ChatPanelLine> _stickyLineElements = new List<ChatPanelLine>();
    private readonly ChatFilters _stickyChatFilter = new ChatFilters();

    private void Reset()
    {
        PlayerListScroll.verticalNormalizedPosition = 1f;
        LineScroll.verticalNormalizedPosition = 0f;

        _playerListPage = 0;
        _isScrolling = false;
        _newChatEvent = false;
        _scrollLock = false;
    }

    protected override void OnPanelAwake()
    {
        MyPlayerName.text = string.Empty;
        MyPlayerTitle.text = string.Empty;
        NewMailCount.text = string.Empty;
        PlayerPageText.text = string.Empty;

        Input.OnChannelChanged = OnChannelChanged;
        Input.Channel = ChatFilterType.World;
        // The flag takes the visibility of the latest event under the current channel's filters.
        Brarator.Unity.MessageManager.Subscribe<DireChatEventArgs>(this, e =>
        {
            _newChatEvent = Input.Filters.IsVisible(e.Filter);
        });
    }

    private void OnChannelChanged(ChatFilterType filter, ChatFilters filters)
    {
        _scrollLock = false;
        _newChatEvent = true;

        // The sticky area shows what the current channel hides, except battle events, which are
        // left out.
        _stickyChatFilter.Invert(filters);
        _stickyChatFilter.BattleEvent = false;

        var color = GetBackgroundColor(filter);
        ChannelButtonForeground.color = color;
        BackgroundImage.color = color;
        BackgroundIcon.sprite = DireSpriteManager.Get(filter);
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        Reset();

        OnPanelUpdate();
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        ScrollLockIcon.color = _scrollLock ? Color.red : Color.gray;

        // Check if we should refresh anything
        if (!_newChatEvent && Time.frameCount % 20 != 0) return;

        RefreshPlayerList();
        RefreshChatLines();
    }

    private void RefreshPlayerList()
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;

        MyPlayerName.text = player.Name;
        MyPlayerTitle.text = player.MyTitle;

        var mail = player.ClientMailbox.NewMailCount;
        NewMailCount.text = mail <= 0 ? string.Empty : mail.ToString();

        var guild = player.Guild;
        var social = player.Social;
        var battle = client.MyBattle;

        List<PitPlayer> select = null;
        var all = client.Players.Values.Where(o => o.OnlineStatus.IsOnline).OrderBy(o => o.Name).ToArray();

        // Default channels list staff first, then online friends who are not staff, then other
        // online players, each part sorted by name. Battle and Team list players in the same
        // battle or on the player's team, and Guild lists online members first, then by rank, then
        // by name.
        switch (Input.Channel)
        {
            default:
            {
                select = new List<PitPlayer>();

                select.AddRange(all.Where(o => o.StaffMember && o != player));
                select.AddRange(social.Friends.Where(o => o.OnlineStatus.IsOnline && !o.StaffMember).OrderBy(o => o.Name));

                foreach (var o in all)
                {
                    if (o == player || o.StaffMember) continue;
                    if (social.IsFriend(o)) continue;
                    select.Add(o);
                }

                break;
            }

            case ChatFilterType.Battle:
            {
                // With no current battle, select stays null and the list is cleared.
                if (battle != null) select = all.Where(o => o.BattleStatus.BattleId == battle.Id).ToList();
                break;
            }

            case ChatFilterType.Team:
            {
                if (battle != null)
                {
                    var teamMembers = battle.Fighters.GetPlayersOnTeam(player);
                    if (teamMembers != null) select = teamMembers.Where(o => o.OnlineStatus.IsOnline).OrderBy(o => o.Name).ToList();
                }

                break;
            }

            case ChatFilterType.Guild:
            {
                if (guild != null)
                    select = guild.Members.Values.OrderByDescending(o => o.OnlineStatus.IsOnline)
                        .ThenByDescending(o => o.GuildRank).ThenBy(o => o.Name).ToList();
                break;
            }
        }

        var i = 0;
        if (select != null && select.Count > 0)
        {
            // Ensure there are enough buttons
            while (_playerButtons.Count < 25)
            {
                var e = Instantiate(PlayerButtonPrefab);
                e.transform.SetParent(PlayerListContainer.transform, false);
                _playerButtons.Add(e);
            }

            // Pages hold 25 players: 60 players gives pageMax (60-1)/25 = 2, so three pages, shown
            // as "1 / 3" to "3 / 3".
            var pageMax = (select.Count - 1) / 25;
            if (_playerListPage < 0) _playerListPage = 0;
            else if (_playerListPage > pageMax) _playerListPage = pageMax;

            var count = _playerListPage * 25 + 25;
            for (var n = _playerListPage * 25; n < count && n < select.Count; n++)
            {
                var player2 = select[n];
                // The local player is skipped without using a button, so that page shows one fewer
                // entry.
                if (player2 == player) continue;
                var cp = _playerButtons[i++];
                cp.Set(player2);
            }

            PlayerPageText.text = "Players\n" + (_playerListPage + 1) + " / " + (pageMax + 1);
        }
        else
        {
            PlayerPageText.text = string.Empty;
        }

        // Buttons past the last shown player are hidden, which also clears the list when there are
        // no players.
        for (; i < _playerButtons.Count; i++) _playerButtons[i].Disable();
    }

    public void OnClick_ToggleScrollLock()
    {
        _scrollLock = !_scrollLock;
    }

    public void OnClick_PageForward()
    {
        // Paging scrolls back to the top and relies on RefreshPlayerList to clamp the page index.
        PlayerListScroll.verticalNormalizedPosition = 1f;
        _playerListPage++;
        RefreshPlayerList();
    }

    public void OnClick_PageBackward()
    {
        PlayerListScroll.verticalNormalizedPosition = 1f;
        _playerListPage--;
        RefreshPlayerList();
    }

    private void RefreshChatLines()
    {
        if (!_scrollLock)
        {
            // Mobile shows at most 40 lines, other platforms 100.
            var limit = Brarator.Unity.SbConfigManager.IS_MOBILE ? 40 : 100;
            var lines = DireChatManager.GetLastEvents(Input.Filters, limit).ToArray();
            var i = 0;

            var fontSize = DefaultFontSize * Brarator.Unity.SbPanel.FontScale;
            // Reads the event array from its end back to its start, so element i holds
            // lines[length-1-i]. Label elements are created only when needed and reused.
            for (var n = lines.Length - 1; n >= 0; n--)
            {
                // Ensure there are enough labels
                while (i >= _lineElements.Count)
                {
                    var e = Instantiate(LinePrefab);
                    _lineElements.Add(e);
                    e.transform.SetParent(LineContainer.transform, false);
                }

                var e2 = _lineElements[i];
                i++;
                e2.Set(lines[n], fontSize);
            }

            // Disable extras
            for (; i < _lineElements.Count; i++) _lineElements[i].Disable();

            // Jumps to the newest line only when something new arrived and the user is not
            // dragging the scroll.
            if (!_isScrolling && _newChatEvent) LineScroll.verticalNormalizedPosition = 0f;
            _newChatEvent = false;
        }

        {
            var lines = DireChatManager.GetLastEvents(_stickyChatFilter, MaxStickyLines).ToArray();
            var i = 0;

            // Sticky lines use 80% of the main font size and no word wrapping, keeping each event
            // on one line.
            var fontSize = DefaultFontSize * Brarator.Unity.SbPanel.FontScale * 0.8f;
            for (var n = lines.Length - 1; n >= 0; n--)
            {
                // Ensure there are enough labels
                while (i >= _stickyLineElements.Count)
                {
                    var e = Instantiate(LinePrefab);
                    _stickyLineElements.Add(e);
                    e.transform.SetParent(StickyLineContainer.transform, false);
                    e.SetWordWrapping(false);
                }

                var e2 = _stickyLineElements[i];
                i++;
                e2.Set(lines[n], fontSize);
            }

            // Disable extras
            for (; i < _stickyLineElements.Count; i++) _stickyLineElements[i].Disable();
        }
    }

    public void OnLineScroll_PointerDown()
    {
        _isScrolling = true;
    }

    public void OnLineScroll_PointerUp()
    {
        _isScrolling = false;
    }

    /// <summary>
    /// Raises the font scale, then forces a refresh and a scroll to the newest line so the new size
    /// shows at once.
    /// </summary>
    public void OnClick_FontSize()
    {
        ScaleFontSizeUp();
        _isScrolling = false;
        _newChatEvent = true;
        RefreshChatLines();
    }

    public Color32 GetBackgroundColor(ChatFilterType value)
    {
        switch (value)
        {
            case ChatFilterType.Dungeon: return BackgroundColorDungeon;
            case ChatFilterType.Battle: return BackgroundColorBattle;
            case ChatFilterType.Team: return BackgroundColorTeam;
            case ChatFilterType.Guild: return BackgroundColorGuild;
            case ChatFilterType.Market: return BackgroundColorMarket;
            // Channels without their own color, including the event channels, use the World color.
            default: return BackgroundColorWorld;
        }
    }
}
