/*
 * Fills the battle report panel from one BattleReport. Header texts come from the report and the
 * client's dungeon node. Player reports are then ordered and bound to reused
 * BattleReportPanelPlayerElement children, and last the outcome line is chosen from the local
 * player's own report. Elements are created only when the pool is too small, and surplus ones are
 * disabled rather than destroyed. Reset runs on awake and on hide; it blanks the texts and clears
 * ActiveReport.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using ThePit.Logic.Client.BattleReports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleReportPanel : DirePanelBase
{
    public BattleReportPanelPlayerElement PlayerElementPrefab;
    public GameObject PlayerElementContainer;
    public TextMeshProUGUI WinOrLossText;
    public TextMeshProUGUI BattleNameText;
    public TextMeshProUGUI NodeLocationText;
    public TextMeshProUGUI MultiPlayerBonusText;
    public ScrollRect ContainerScroll;

    private readonly List<BattleReportPanelPlayerElement> _playerElements = new List<BattleReportPanelPlayerElement>();

    /// <summary>
    /// One adjective is picked at random for a defeat in which no fighter of the local player has
    /// XpValidKills above zero.
    /// </summary>
    private static readonly string[] DEFEAT_STR = {
        "Crippling", "Horrible", "Terrible", "Nasty", "Awful", "Ugly", "Shameful", "Humiliating", "Disgraceful",
        "Shocking", "Shaming", "Degrading", "Dishonorable", "Scandalous", "Unseemly", "Unsightly", "Mortifying",
        "Abhorrent", "Appalling", "Atrocious", "Disastrous", "Horrid", "Gruesome", "Ghastly", "Dreadful", "Horrendous"
    };

    public BattleReport ActiveReport { get; private set; }

    public void Set(BattleReport report)
    {
        ActiveReport = report;
        var client = ClientManager.Client;

        // With no client every lookup below is null, the node text falls back to Unknown, and no
        // report matches the local player, giving Battle Ends!.
        var player = client?.MyPlayer;
        var guild = player?.Guild;
        var dungeon = client?.Dungeons.Get(report.DungeonId);
        var node = dungeon?.GetNode(report.NodeX, report.NodeY);

        BattleNameText.text = report.BattleName;
        NodeLocationText.text = node == null ? "Unknown" : node.FullName;
        if (report.PvP)
        {
            MultiPlayerBonusText.text = "Player vs Player";
        }
        else if (report.MultiplayerBonus)
        {
            MultiPlayerBonusText.text = "Multi-Player Bonus Loot & Xp!";
        }
        else
        {
            MultiPlayerBonusText.text = "No Multi-Player Bonus!";
        }

        // Reports without a player are dropped. The rest sort by guild id, highest first, with
        // guildless players last through int.MinValue, so the later passes keep guild members
        // together.
        var list = report.PlayerReports.Values.Where(o => o.Player != null).ToList()
            .OrderByDescending(o => o.Player.Guild == null ? int.MinValue : o.Player.Guild.Id).ToList();

        var self = list.FirstOrDefault(o => o.Player == player);
        var def = new List<BattleReportPlayer>();
        if (self != null)
        {
            def.Add(self);
            list.Remove(self);
        }

        // add same guild players
        foreach (var p in list.ToArray())
        {
            if (p.Player.IsAI)
            {
                continue;
            }
            // When the local player has no guild, every human joins here and the next pass adds
            // nothing; the loop walks an array copy because list shrinks inside it.
            if (guild == null || p.Player.Guild == guild)
            {
                def.Add(p);
                list.Remove(p);
            }
        }

        // add real players
        foreach (var p in list.ToArray())
        {
            if (p.Player.IsAI)
            {
                continue;
            }
            def.Add(p);
            list.Remove(p);
        }

        // add ai after
        if (list.Count > 0)
        {
            // Only AI reports remain at this point, appended in their guild-id order.
            def.AddRange(list);
        }

        var i = 0;
        foreach (var p in def)
        {
            // Elements are reused by index; e.g. 3 reports with 5 pooled elements fill the first
            // 3, and the loop below disables the last 2.
            if (i >= _playerElements.Count)
            {
                var e = Instantiate(PlayerElementPrefab);
                _playerElements.Add(e);
                e.transform.SetParent(PlayerElementContainer.transform, false);
            }
            var uiElement = _playerElements[i];
            i++;
            uiElement.Set(client, player, p);
        }

        for (; i < _playerElements.Count; i++)
        {
            _playerElements[i].Disable();
        }

        if (self != null)
        {
            if (self.Winner)
            {
                // A win is flawless only when none of the local player's fighters has WasKilled
                // set.
                var killed = self.Fighters.Values.Any(o => o.WasKilled);
                WinOrLossText.text = killed ? "Victory" : "Flawless Victory!";
            }
            else
            {
                var killed = self.Fighters.Values.Any(o => o.XpValidKills > 0);
                WinOrLossText.text = killed ? "Defeat!" : $"{DEFEAT_STR.Random()} Defeat!";
            }
        }
        else
        {
            WinOrLossText.text = "Battle Ends!";
        }

        // 1 scrolls the list back to its top for each new report.
        ContainerScroll.verticalNormalizedPosition = 1f;
    }

    private void Reset()
    {
        WinOrLossText.text = string.Empty;
        BattleNameText.text = string.Empty;
        NodeLocationText.text = string.Empty;
        MultiPlayerBonusText.text = string.Empty;
        ActiveReport = null;
        _playerElements.ForEach(o =>
        {
            o.Disable();
        });
    }

    protected override void OnPanelAwake()
    {
        Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
    }
}
