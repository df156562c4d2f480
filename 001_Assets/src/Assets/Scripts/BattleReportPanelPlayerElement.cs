/*
 * Fills one player's block in a battle report: a name-and-title header and a guild silvers line,
 * then fighter, loot and quest rows drawn from three pools of child elements. Each pool is filled
 * by its own counter. It skips null fighters, null loot and quest ids that client.Quests does not
 * resolve, and it creates elements only when the pool runs short. The rows are then reordered, and
 * the unused tail of each pool is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using TMPro;
using UnityEngine;

public class BattleReportPanelPlayerElement : SbBehaviour
{
    public BattleReportPanelFighterElement FighterElementPrefab;
    public ItemButton LootElementPrefab;
    public QuestButton QuestElementPrefab;
    public TextMeshProUGUI PlayerNameText;
    public TextMeshProUGUI GuildSilversEarnedText;

    private readonly List<BattleReportPanelFighterElement> _fighterElements = new List<BattleReportPanelFighterElement>();
    private readonly List<ItemButton> _lootElements = new List<ItemButton>();
    private readonly List<QuestButton> _questElements = new List<QuestButton>();

    public void Set(IPitClient client, PitPlayer myPlayer, BattleReportPlayer report)
    {
        Enable();

        var player = report.Player;
        PlayerNameText.text = $"{player.Name}, {player.MyTitle}";

        // AI players show no silvers line; humans see either a zero message or the amount with
        // thousands separators, e.g. +1,250.
        if (player.IsAI)
        {
            GuildSilversEarnedText.text = string.Empty;
        }
        else if (report.GuildSilversEarned == 0)
        {
            GuildSilversEarnedText.text = "No Guild Silvers Earned";
        }
        else
        {
            GuildSilversEarnedText.text = $"+{report.GuildSilversEarned:#,0} Guild Silvers Earned";
        }

        var i = 0;
        foreach (var f in report.Fighters.Values)
        {
            // A skipped entry does not advance i, so rows stay contiguous and i ends as the count
            // of shown fighters.
            if (f.Fighter == null)
            {
                continue;
            }
            if (i >= _fighterElements.Count)
            {
                var e = Instantiate(FighterElementPrefab);
                _fighterElements.Add(e);
                e.transform.SetParent(transform, false);
            }
            var uiElement = _fighterElements[i];
            i++;
            uiElement.Set(f);
        }

        var j = 0;
        foreach (var l in report.LootObjectContext)
        {
            if (l == null)
            {
                continue;
            }
            if (j >= _lootElements.Count)
            {
                var e = Instantiate(LootElementPrefab);
                _lootElements.Add(e);
                e.transform.SetParent(transform, false);
            }
            var uiElement = _lootElements[j];
            j++;
            uiElement.Set(l, true, null, false);
        }

        var k = 0;
        foreach (var advancement in report.QuestAdvancement)
        {
            var quest = client.Quests.Get(advancement.QuestId);
            if (quest == null)
            {
                continue;
            }
            if (k >= _questElements.Count)
            {
                var e = Instantiate(QuestElementPrefab);
                _questElements.Add(e);
                e.transform.SetParent(transform, false);
            }
            var uiElement = _questElements[k];
            k++;
            // myPlayer is the local player passed in by the caller, not this report's player.
            uiElement.Set(myPlayer, quest, advancement);
        }

        // Each SetAsLastSibling moves a row to the end. After these loops the order under this
        // transform is any other children, then quests, then loot, then fighters, with disabled
        // pooled rows included.
        foreach (var q in _questElements)
        {
            q.transform.SetAsLastSibling();
        }

        foreach (var q in _lootElements)
        {
            q.transform.SetAsLastSibling();
        }

        foreach (var q in _fighterElements)
        {
            q.transform.SetAsLastSibling();
        }

        // i, j and k continue from the number of rows filled, so only the leftover pooled elements
        // are disabled.
        for (; i < _fighterElements.Count; i++)
        {
            _fighterElements[i].Disable();
        }

        for (; j < _lootElements.Count; j++)
        {
            _lootElements[j].Disable();
        }
        for (; k < _questElements.Count; k++)
        {
            _questElements[k].Disable();
        }
    }
}
