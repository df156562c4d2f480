/*
 * Shows the local player's quests as a list of reusable buttons, filtered by one of five modes
 * where only one is active at a time. The toggle handlers pick the mode. OnPanelUpdate repaints
 * the five toggle visuals and walks the lazy sequence from GetQuests, reusing pooled buttons and
 * creating new ones only when a result is longer than any earlier one. Awake selects solo mode,
 * and hiding scrolls back to the top and disables every pooled button.
 */
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using TMPro;
using UnityEngine.UI;
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;

[UnityEngine.AddComponentMenu("")]
public class QuestListPanel : DirePanelBase
{
	public TextMeshProUGUI TitleText;
	public ScrollRect ListScroll;

	public UnityEngine.GameObject ButtonContainer;
	public UnityEngine.GameObject EmptyQueryWarning;
	public QuestButton ButtonPrefab;

	public TextMeshProUGUI ShowCommunityText;
	public UnityEngine.UI.Image ShowCommunityForeground;

	public TextMeshProUGUI ShowGuildText;
	public UnityEngine.UI.Image ShowGuildForeground;
	
	public TextMeshProUGUI ShowSoloText;
	public UnityEngine.UI.Image ShowSoloForeground;
	
	public TextMeshProUGUI ShowInProgressText;
	public UnityEngine.UI.Image ShowInProgressForeground;

	public TextMeshProUGUI ShowCompleteText;
	public UnityEngine.UI.Image ShowCompleteForeground;

	private bool _showCommunity;
	private bool _showGuild;
	private bool _showSolo;
	private bool _showComplete;
	private bool _showInProgress;
	/// <summary>
	/// Buttons kept across refreshes. Extra entries are disabled, never destroyed, so the pool only
	/// grows to the largest result shown so far.
	/// </summary>
	private readonly List<QuestButton> _buttons = new List<QuestButton>();

	private void Reset()
	{
		EmptyQueryWarning.Disable();
		ListScroll.verticalNormalizedPosition = 1f;
		_buttons.ForEach(o => o.Disable());
	}

	protected override void OnPanelAwake()
	{
		TitleText.text = "My Quests";
		// Solo is the starting mode. This call only sets the flags, and the toggle visuals are
		// painted on the next update.
		OnClick_ToggleSolo();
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
		OnPanelUpdate();
	}

	protected override void OnPanelHide()
	{	
		Reset();
	}

	protected override void OnPanelUpdate()
	{
		UiManager.SetUiToggleButton(
			ShowCommunityForeground, ShowCommunityText,
			_showCommunity, false);
		
		UiManager.SetUiToggleButton(
			ShowGuildForeground, ShowGuildText,
			_showGuild, false);
		
		UiManager.SetUiToggleButton(
			ShowSoloForeground, ShowSoloText,
			_showSolo, false);
		
		UiManager.SetUiToggleButton(
			ShowInProgressForeground, ShowInProgressText,
			_showInProgress, false);
		
		UiManager.SetUiToggleButton(
			ShowCompleteForeground, ShowCompleteText,
			_showComplete, false);
		
		var player = ClientManager.MyPlayer;
		var index = 0;
		
		foreach (var quest in GetQuests())
		{
			// Adds buttons one at a time until there is a slot at index. SetParent with false
			// keeps the prefab's local layout rather than its world position.
			while (_buttons.Count <= index)
			{
				var button = UnityEngine.Object.Instantiate(ButtonPrefab);

				button.transform.SetParent(
					ButtonContainer.transform,
					false);
				
				_buttons.Add(button);
			}

			var btn = _buttons[index];
			btn.Set(player, quest, null);
			index++;
		}

		// index now equals the number of quests shown, so zero means nothing matched the current
		// mode.
		EmptyQueryWarning.SetEnabled(index <= 0);

		// Disables leftover buttons from a longer earlier result. For example, with 7 pooled and 3
		// shown, entries 3 to 6 are disabled.
		for (; index < _buttons.Count; index++)
		{
			_buttons[index].Disable();
		}
	}

	private IEnumerable<PitQuest> GetQuests()
	{
		var client = ClientManager.Client;
		var player = client.MyPlayer;
		
		// Sorted by quest type, then by level ascending, then by reward rarity descending, so the
		// order within a mode stays the same between refreshes.
		var quests =
			client.Quests.Values
				.OrderBy(o => o.QuestType)
				.ThenBy(o => o.Level)
				.ThenByDescending(o => o.ItemReward.Rarity);

		// Taken once so every quest in one pass is tested for expiry against the same instant.
		var now = System.DateTime.UtcNow;

		foreach (var quest in quests)
		{
			var progress = player.GetProgress(quest);
			
			// filter by complete
			if (_showComplete)
			{
				// Complete mode is checked before expiry, so finished quests stay listed after
				// they expire. A quest with no progress record is never counted as complete.
				if (progress is not null && progress.IsComplete)
				{
					yield return quest;
				}

				continue;
			}

			// disallow expired quests for all other filters
			if (quest.IsExpired(now)) continue;

			// filter by in-progress
			if (_showInProgress)
			{
				// An in-progress quest needs a progress record that has some progress and is not
				// complete. Quests with no progress record are skipped.
				if (progress is not null &&
				    progress.HasAnyProgress() &&
				    progress.IsComplete is false)
				{
					yield return quest;
				}

				continue;
			}
			
			// no other filters include complete quests
			if (progress is not null &&
			    progress.IsComplete)
			{
				continue;
			}
			
			// filter by quest type
			switch (quest.QuestType)
			{
				// Each type mode yields only its own type. Any other QuestType value matches no
				// case and is not listed.
				case PitQuestType.Solo:
				{
					if (_showSolo)
					{
						yield return quest;
					}

					break;
				}
				
				case PitQuestType.Community:
				{
					if (_showCommunity)
					{
						yield return quest;
					}

					break;
				}
				
				case PitQuestType.Guild:
				{
					if (_showGuild)
					{
						yield return quest;
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Each toggle handler sets exactly one flag true and clears the rest, so GetQuests sees one
	/// mode at a time. None of them refreshes the list itself.
	/// </summary>
	public void OnClick_ToggleCommunity()
	{
		_showCommunity = true;
		_showGuild = false;
		_showSolo = false;
		_showInProgress = false;
		_showComplete = false;
	}

	public void OnClick_ToggleGuild()
	{
		_showCommunity = false;
		_showGuild = true;
		_showSolo = false;
		_showInProgress = false;
		_showComplete = false;
	}

	public void OnClick_ToggleSolo()
	{
		_showCommunity = false;
		_showGuild = false;
		_showSolo = true;
		_showInProgress = false;
		_showComplete = false;
	}

	public void OnClick_ToggleInProgress()
	{
		_showCommunity = false;
		_showGuild = false;
		_showSolo = false;
		_showInProgress = true;
		_showComplete = false;
	}

	public void OnClick_ToggleComplete()
	{
		_showCommunity = false;
		_showGuild = false;
		_showSolo = false;
		_showInProgress = false;
		_showComplete = true;
	}
}
