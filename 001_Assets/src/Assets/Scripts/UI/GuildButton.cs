/*
 * Fills a guild list button with the guild's name, level, and member, relic and treasure counts.
 * On click it runs the callback given to Set, or opens the guild inspector when there is none.
 */
using System;
using ThePit.Logic.Guilds;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuildButton : SbBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI GuildInfo;
    public Image GuildPortrait;
    public GameObject IsRecruitingIcon;

    private PitGuild _guild;
    private Action<PitGuild> _onClickCallback;

    /// <summary>
    /// Drops the guild and callback when the button is disabled, so a reused button holds no stale
    /// references.
    /// </summary>
    void OnDisable()
    {
        _onClickCallback = null;
        _guild = null;
    }

    public void Set(PitGuild guild, Action<PitGuild> onClickCallback, bool showInspectButton = false)
    {
        Enable();
        _guild = guild;
        _onClickCallback = onClickCallback;
        this.Title.text = guild.Name;
        var stats = guild.Stats;
        this.Level.text = "Level " + stats.Level + " Guild";
        int numMembers = guild.Stats.MemberCount;
        int numRelics = stats.RelicCount;
        int numTreasures = stats.TreasureCount;
        // Each count picks singular or plural: 1 member, 3 relics and 0 treasures give 1 Member -
        // 3 Relics - 0 Treasures.
        this.GuildInfo.text =
            (numMembers == 1 ? "1 Member - " : numMembers + " Members - ") +
            (numRelics == 1 ? "1 Relic - " : numRelics + " Relics - ") +
            (numTreasures == 1 ? "1 Treasure" : numTreasures + " Treasures");
        SetEnabled(this.IsRecruitingIcon, guild.OpenRecruitment);
    }

    public void OnClick()
    {
        if (_onClickCallback != null)
        {
            _onClickCallback(_guild);
        }
        else
        {
            UiManager.Inspect(_guild);
        }
    }

    public void OnClick_Inspect()
    {
        UiManager.Inspect(_guild);
    }
}
