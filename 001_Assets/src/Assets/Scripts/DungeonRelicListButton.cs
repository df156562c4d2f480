/*
 * Shows one dungeon relic as a list entry: its name, the owning guild or a no-owner label, and its
 * bonus text, plus a moving marker when the selected squad's state has MoveRelic set. Set stores
 * the relic and the click callback. Disabling the object drops both, so a click with nothing set
 * does nothing.
 */
using System;
using ThePit.Logic.Dungeons;
using TMPro;
using Brarator.Unity;
using UnityEngine;

public class DungeonRelicListButton : SbBehaviour
{
	public TextMeshProUGUI TextTitle;
	public TextMeshProUGUI TextFaction;
	public TextMeshProUGUI TextBonus;
	public GameObject IsMovingGraphic;

	private DungeonRelic _relic;
	private Action<DungeonRelic> _onSelectedCallback;

	private void Awake()
	{
		TextTitle.text = string.Empty;
		TextFaction.text = string.Empty;
		TextBonus.text = string.Empty;
	}
	private void OnDisable()
	{
		_relic = null;
		_onSelectedCallback = null;
		IsMovingGraphic.Disable();
	}

	public void Set(DungeonRelic relic, Action<DungeonRelic> onSelectedCallback)
	{
		Enable();

		_relic = relic;
		_onSelectedCallback = onSelectedCallback;

		TextTitle.text = relic.Name;
		TextFaction.text = relic.Node?.Dungeon.Guild == null ? "- No Owner -" : $"<{relic.Node?.Dungeon.Guild.Name}>";
		TextBonus.text = relic.BonusDescription;
		
		var selectedSquad = DireDungeonManager.SelectedSquad;
		IsMovingGraphic.SetEnabled(selectedSquad == null ? false : selectedSquad.State.MoveRelic);
	}
	public void OnClick()
	{
		if (_onSelectedCallback != null)
			_onSelectedCallback.Invoke(_relic);
	}
}
