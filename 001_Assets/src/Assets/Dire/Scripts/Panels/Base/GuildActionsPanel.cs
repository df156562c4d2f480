/*
 * Shows one guild's details and the actions the local player may take on it. Set stores the guild
 * and redraws at once. OnPanelUpdate reads that guild on each refresh: it shows or hides three
 * object groups by membership, leader rank and super-user flag, then fills the text fields. Awake
 * blanks everything, and hide drops the guild, so OnPanelUpdate needs Set again before the next
 * update. The click handlers send client requests or open other panels, most of them using the
 * stored guild.
 */
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuildActionsPanel : DirePanelBase {
    public GameObject[] MyGuildObjects;
    public GameObject[] MyGuildLeaderObjects;
    public GameObject[] SuperObjects;
    public GameObject JoinGuildButton;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextLevel;
    public TextMeshProUGUI TextCounts;
    public TextMeshProUGUI BankInfo;
    public TextMeshProUGUI TextLocation;
    public TextMeshProUGUI TextStatMods;
    public TextMeshProUGUI ToggleRecruitButtonText;
    public TextMeshProUGUI PublicMotd;
    public TextMeshProUGUI PrivateMotd;
    public Image ToggleRecruitButtonForeground;
    public TextMeshProUGUI MemberCountText;

    /// <summary>
    /// Guild on display. OnPanelUpdate and most click handlers use it with no null check, so they
    /// assume Set was called since the last hide.
    /// </summary>
    PitGuild _guild;

    public void Set(PitGuild guild) {
        _guild = guild;
        OnPanelUpdate();
    }

    /// <summary>
    /// Blanks every text and hides all role-gated objects and the join button, so a new panel shows
    /// nothing stale before Set fills it in.
    /// </summary>
    protected override void OnPanelAwake() {
        this.TextTitle.text = string.Empty;
        this.TextLevel.text = string.Empty;
        this.TextCounts.text = string.Empty;
        this.BankInfo.text = string.Empty;
        this.TextLocation.text = string.Empty;
        this.TextStatMods.text = string.Empty;
        this.ToggleRecruitButtonText.text = string.Empty;
        this.PublicMotd.text = string.Empty;
        this.PrivateMotd.text = string.Empty;
        this.MemberCountText.text = string.Empty;

        this.JoinGuildButton.Disable();

        foreach (GameObject o in MyGuildObjects)
            o.Disable();
        foreach (GameObject o in MyGuildLeaderObjects)
            o.Disable();
        foreach (GameObject o in SuperObjects)
            o.Disable();
    }

    protected override void OnPanelStart() {

    }

    protected override void OnPanelDestroy() {
    }

    protected override void OnPanelShow() {

    }

    protected override void OnPanelHide() {
        _guild = null;
    }

    protected override void OnPanelUpdate() {
        PitPlayer me = ClientManager.MyPlayer;

        GuildStats stats = _guild.Stats;

        bool isMyGuild = me.Guild == _guild;
        // Leader rights need both membership and a rank at or above Commander, so a Commander
        // viewing another guild gets no leader controls.
        bool isLeader = isMyGuild && me.GuildRank >= GuildRankType.Commander;

        var myGuildObjects = MyGuildObjects;
        for (var i = 0; i < myGuildObjects.Length; i++) {
            GameObject o = myGuildObjects[i];
            o.SetEnabled(isMyGuild);
        }

        var myGuildLeaderObjects = MyGuildLeaderObjects;
        for (var i = 0; i < myGuildLeaderObjects.Length; i++) {
            GameObject o = myGuildLeaderObjects[i];
            o.SetEnabled(isLeader);
        }

        var superObjects = SuperObjects;
        for (var i = 0; i < superObjects.Length; i++) {
            GameObject o = superObjects[i];
            o.SetEnabled(me.SuperUser);
        }

        // Join is offered only to non-members while recruitment is open; super users see it under
        // the same rule, and the click sends them a different request.
        JoinGuildButton.SetEnabled(!isMyGuild && _guild.OpenRecruitment);

        UiManager.SetUiToggleButton(ToggleRecruitButtonForeground, ToggleRecruitButtonText, _guild.OpenRecruitment);
        // This label is assigned after the toggle call, so it replaces any label text that call
        // wrote.
        ToggleRecruitButtonText.text = _guild.OpenRecruitment ? "Recruitment\nOpen" : "Recruitment\nClosed";

        TextTitle.text = "<" + _guild.Name + ">";
        TextLevel.text = "Level " + stats.Level + " Guild";
        // "#,0" drops decimals and groups thousands by the current culture, e.g. 1234567 becomes
        // "1,234,567".
        BankInfo.text = _guild.Money.Value.ToString("#,0") + " Guild Bank Silvers";
        var guildHall = _guild.PublicGuildHallEntrance;
        TextLocation.text = guildHall == null ? "- Guild Hall Location Unknown -" : "- " + guildHall.FullName + " -";
        // Singular only for exactly one, so zero counts read as plural, e.g. 0 relics and 1
        // treasure gives "0 Relics - 1 Treasure".
        TextCounts.text = (stats.RelicCount == 1 ? "1 Relic - " : stats.RelicCount + " Relics - ") + (stats.TreasureCount == 1 ? "1 Treasure" : stats.TreasureCount + " Treasures");
        // Current members over capacity, e.g. "12 / 20".
        MemberCountText.text = _guild.Stats.MemberCount + " / " + _guild.MemberMax;

        // A null or empty message hides the whole object instead of showing a bare header.
        if (!string.IsNullOrEmpty(_guild.PublicMotd)) {
            PublicMotd.gameObject.Enable();
            PublicMotd.text = "-=[ Public Note ]=-\n" + _guild.PublicMotd;
        } else {
            PublicMotd.gameObject.Disable();
        }

        if (!string.IsNullOrEmpty(_guild.PrivateMotd)) {
            PrivateMotd.gameObject.Enable();
            PrivateMotd.text = "-=[ Private MOTD ]=-\n" + _guild.PrivateMotd;
        } else {
            PrivateMotd.gameObject.Disable();
        }

        // The builder is borrowed from a pool and returned in finally, so it goes back even if
        // formatting throws.
        var statModStr = StringBuilderPool.Pop(256);
        try {
            foreach (StatType stat in PitConstants.NonResistStats) {
                float val = stats.Get(stat);

                // Near-zero values are skipped so float residue is not listed as a bonus.
                if (NFloat.IsNearZero(val))
                    continue;

                // Positive values get an explicit "+", and negative ones already carry "-" from
                // ToString, e.g. 2.5 gives "+2.5" and -1 gives "-1.0".
                if (val > 0)
                    statModStr.Append("+");

                // Max health is shown whole with grouping, e.g. 1500 gives "+1,500"; every other
                // stat gets one decimal.
                statModStr.Append(val.ToString(stat == StatType.MaxHealth ? "#,0" : "0.0"));
                statModStr.Append(" ");
                statModStr.Append(stat.GetName());
                statModStr.AppendLine();
            }

            // Trim removes the newline left by the last AppendLine. If no stat was appended the
            // result is empty, which shows "No Bonus!".
            string statModText = statModStr.ToString().Trim();
            TextStatMods.text = !string.IsNullOrEmpty(statModText) ? statModText : "No Bonus!";
        }
        finally {
            StringBuilderPool.Recycle(statModStr);
        }
    }

    public void OnClick_SuperChangeName() {
        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        // The lambda reads the _guild field when the entry is confirmed, not when the panel opens.
        panel.SetGuildName("Set Guild Name", "Enter Guild Name", (newName) => ClientManager.Client.DoSuperSetName(_guild, newName));
    }

    public void OnClick_SuperClearMOTD() {
        ClientManager.Client.DoSuperClearMotd(_guild);
    }

    public void OnClick_Members() {
        var panel = PanelManager.ShowPanel<PlayerListPanel>();
        panel.SetGuild(_guild);
    }

    public void OnClick_LinkInChat() {
        UiManager.LinkInChat(_guild);
        // The panel closes after linking.
        Hide();
    }

    public void OnClick_RecallGuildHall() {
        ClientManager.Client.DoGuildHallRecall();
    }

    public void OnClick_LeaveGuild() {
        ClientManager.Client.DoGuildLeave();
    }

    public void OnClick_ToggleRecruitment() {
        // The toggle request carries no guild, so it is sent only when the shown guild is the
        // player's own.
        if (ClientManager.MyGuild == _guild)
            ClientManager.Client.DoGuildToggleRecruitment();
    }

    public void OnClick_MailGuild() {
        var panel = PanelManager.ShowPanel<CreateMailPanel>();
        panel.Set(_guild);
    }

    public void OnClick_JoinGuild() {
        var client = ClientManager.Client;
        // Super users join through a separate request; everyone else uses the normal join.
        if (client.MyPlayer.SuperUser) {
            client.DoSuperJoinGuild(_guild);
        } else {
            client.DoGuildJoin(_guild);
        }
    }

    public void OnClick_Armory() {
        UiManager.ShowArmory(_guild);
    }

    public void OnClick_DonateSilvers() {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Donate Silvers", (silvers) => ClientManager.Client.DoGuildDeposit(silvers), 999999999);
    }

    public void OnClick_SetPublicMotd() {
        var client = ClientManager.Client;
        // Uses the player's own guild, not the shown one, so the edit targets their guild whatever
        // is displayed. Returns quietly when they have none.
        var g = client.MyPlayer?.Guild;

        if (g == null)
            return;

        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        // The request sets both messages at once, so the current private message is passed back
        // unchanged. It is read from g on confirm.
        panel.SetGuildMotd("Set Public MOTD", "Public MOTD", (motd) => client.DoGuildSetMotd(motd, g.PrivateMotd));
    }

    public void OnClick_SetPrivateMotd() {
        var client = ClientManager.Client;
        var g = client.MyPlayer?.Guild;

        if (g == null)
            return;

        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        // Mirror of the public case: the current public message is resent unchanged alongside the
        // new private one.
        panel.SetGuildMotd("Set Private MOTD", "Private MOTD", (motd) => client.DoGuildSetMotd(g.PublicMotd, motd));
    }

    public void OnClick_PurgeInactive() {
        var client = ClientManager.Client;
        foreach (var member in _guild.Members.Values) {
            // Sends one kick per member ranked at or below Member who was last online 7 or more
            // days ago, with no confirmation. Higher ranks are always kept, e.g. a member gone 10
            // days is kicked but a Commander is not.
            if (member.GuildRank <= GuildRankType.Member && member.Stats.LastOnlineDays >= 7)
                client.DoGuildKick(member);
        }
    }
}
