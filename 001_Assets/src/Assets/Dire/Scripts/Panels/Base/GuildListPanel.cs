/*
 * Lists non-AI guilds in pages of 30, with optional recruiting-only and relics-only filters,
 * sorted by level descending and then by member count ascending. Each update rebuilds the filtered
 * array, grows a pool of buttons, pins the player's own guild first, fills the current page and
 * hides leftover buttons. The filter toggles only change state and reset the page, while the
 * paging handlers redraw directly. Hide restores every default.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuildListPanel : DirePanelBase {
    /// <summary>
    /// Page size. The button pool holds one more than this for the pinned own-guild entry.
    /// </summary>
    private const int BUTTONS_PER_PAGE = 30;

    public TextMeshProUGUI TitleText;

    public ScrollRect GuildListScroll;

    public GameObject GuildListContainer;
    public GameObject CreateGuildButton;
    public GameObject LeaveGuildButton;
    public GameObject PageButtonContainer;
    public GameObject EmptyQueryWarning;

    public TextMeshProUGUI CreateGuildCostText;
    public TextMeshProUGUI PageText;

    public GuildButton GuildButtonPrefab;

    public TextMeshProUGUI RecruitingOnlyText;
    public Image RecruitingOnlyForeground;

    public TextMeshProUGUI RelicsOnlyText;
    public Image RelicsOnlyForeground;

    /// <summary>
    /// Reused button pool; buttons are only ever added, never removed.
    /// </summary>
    private readonly List<GuildButton> _listElements = new List<GuildButton>();

    /// <summary>
    /// Filtered, sorted guilds from the last update. It is null before the first update and after a
    /// reset, which page-forward treats as nothing to page.
    /// </summary>
    private PitGuild[] _lastValues;

    private int _page;
    private bool _showRecruitingOnly;
    private bool _showRelicsOnly;

    /// <summary>
    /// Shared by awake and hide, so reopening starts on page one with filters off and the scroll at
    /// the top.
    /// </summary>
    private void Reset() {
        PageText.text = string.Empty;
        CreateGuildButton.Disable();
        LeaveGuildButton.Disable();
        EmptyQueryWarning.Disable();

        GuildListScroll.verticalNormalizedPosition = 1f;

        _lastValues = null;
        _listElements.ForEach(o => o.Disable());
        _page = 0;
        _showRecruitingOnly = false;
        _showRelicsOnly = false;
    }

    protected override void OnPanelAwake() {
        Reset();

        TitleText.text = "Guilds";
        CreateGuildCostText.text = SilverCost.CREATE_GUILD.ToString("#,0") + " Silvers";
    }

    protected override void OnPanelStart() {

    }

    protected override void OnPanelDestroy() {
    }

    protected override void OnPanelShow() {

    }

    protected override void OnPanelHide() {
        Reset();
    }

    protected override void OnPanelUpdate() {
        var client = ClientManager.Client;

        PitPlayer myPlayer = client.MyPlayer;
        PitGuild myGuild = myPlayer.Guild;

        CreateGuildButton.SetEnabled(myGuild == null);
        LeaveGuildButton.SetEnabled(myGuild != null);
        
        UiManager.SetUiToggleButton(RecruitingOnlyForeground, RecruitingOnlyText, _showRecruitingOnly);
        UiManager.SetUiToggleButton(RelicsOnlyForeground, RelicsOnlyText, _showRelicsOnly);

        IEnumerable<PitGuild> shown;
        var guilds = client.Guilds.Values;

        if (_showRecruitingOnly && _showRelicsOnly)
            shown = guilds.Where(o => !o.IsAI && o.OpenRecruitment && o.Stats.RelicCount > 0);
        else if (_showRecruitingOnly)
            shown = guilds.Where(o => !o.IsAI && o.OpenRecruitment);
        else if (_showRelicsOnly)
            shown = guilds.Where(o => !o.IsAI && o.Stats.RelicCount > 0);
        else
            shown = guilds.Where(o => !o.IsAI);

        // Ties on level put fewer members first, e.g. two level-5 guilds with 8 and 3 members list
        // the 3-member guild first.
        _lastValues = shown.OrderByDescending(o => o.Stats.Level).ThenBy(o => o.Stats.MemberCount).ToArray();

        // 31 buttons: 30 for the page plus one for the pinned own guild, so a page never runs out
        // of buttons.
        while (_listElements.Count < BUTTONS_PER_PAGE + 1) {
            var button = Instantiate(GuildButtonPrefab);
            button.transform.SetParent(GuildListContainer.transform, false);
            _listElements.Add(button);
        }

        int i = 0;

        // my guild always on top
        if (myGuild != null) {
            GuildButton g = _listElements[i];
            g.Set(myGuild, UiManager.Inspect);

            i++;
        }

        // Page p covers indices p*30 through p*30+29, e.g. page 1 is 30 to 59. The own guild is
        // skipped in the slice since it is already pinned.
        for (int j = _page * BUTTONS_PER_PAGE; j < (_page + 1) * BUTTONS_PER_PAGE && j < _lastValues.Length; j++) {
            PitGuild obj = _lastValues[j];

            // don't double me
            if (obj == myGuild)
                continue;

            GuildButton b = _listElements[i];
            b.Set(obj, UiManager.Inspect);

            i++;
        }

        // Shown only when no button was filled, so a pinned own guild hides it even if the filters
        // match nothing else.
        EmptyQueryWarning.SetEnabled(i <= 0);

        // Hides buttons left over from a longer previous page.
        for (; i < _listElements.Count; i++)
            _listElements[i].Disable();

        PageText.text = "Page " + (_page + 1);
    }

    public void OnClick_RecruitingOnlyToggle() {
        // A filter change alters the list, so paging restarts at the first page; unlike the paging
        // handlers, this does not redraw itself.
        _page = 0;
        _showRecruitingOnly = !_showRecruitingOnly;
    }

    public void OnClick_RelicsOnlyToggle() {
        _page = 0;
        _showRelicsOnly = !_showRelicsOnly;
    }

    public void OnClick_LeaveGuild() {
        ClientManager.Client.DoGuildLeave();
    }

    public void OnClick_CreateGuild() {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;

        // Only a guildless player gets the name entry; anyone else sees a popup.
        if (myPlayer.Guild == null) {
            var panel = PanelManager.ShowPanel<TextEntryPanel>();
            panel.SetGuildName("Enter Guild Name", "Guild Name", o => client.DoGuildCreate(o));
        } else {
            PopupManager.Show("Create Guild", "You are already in a guild!");
        }
    }

    public void OnClick_PageForward() {
        if (_lastValues == null)
            return;

        // Stops when the next page would start at or past the end, e.g. with 30 guilds on page 0,
        // 30 >= 30 blocks moving forward.
        if ((_page + 1) * BUTTONS_PER_PAGE >= _lastValues.Length)
            return;

        _page++;
        // Each new page starts scrolled to the top.
        GuildListScroll.verticalNormalizedPosition = 1f;
        OnPanelUpdate();
    }

    public void OnClick_PageBack() {
        if (_page <= 0)
            return;

        _page--;
        GuildListScroll.verticalNormalizedPosition = 1f;
        OnPanelUpdate();
    }
}
