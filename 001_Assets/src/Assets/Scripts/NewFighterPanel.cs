/*
 * Shows newly received fighters one at a time. Set only queues a fighter. While no fighter is
 * current, each update dequeues the next, re-shows the panel and fills the single button created
 * at awake. Dismiss advances only when the client accepts it, and an empty queue makes the panel
 * hide itself.
 */
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Fighters;
using UnityEngine;

public class NewFighterPanel : DirePanelBase
{
	public FighterButton ButtonPrefab;
	public GameObject Container;

	FighterButton _button;
	PitFighter _current;
	readonly Queue<PitFighter> _queue = new Queue<PitFighter>();

	public void Set(PitFighter fighter)
	{
		_queue.Enqueue(fighter);
	}

	protected override void OnPanelAwake()
	{
		_button = Instantiate(ButtonPrefab);
		_button.transform.SetParent(Container.transform, false);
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
		// Hiding drops the current fighter and re-shows the panel if another is queued; passing
		// false keeps TryNext from calling Hide again from inside the hide.
		TryNext(false);
	}

	protected override void OnPanelUpdate()
	{
		if (null == _current)
		{
			TryNext(true);
		}
	}

	void TryNext(bool hideIfNone)
	{
		_current = _queue.Count == 0 ? null : _queue.Dequeue();
		if (null != _current)
		{
			PanelManager.ShowPanel<NewFighterPanel>();
			_button.Set(_current, null, false);
			_button.ShowStats(FighterStatsDisplayMode.Base);
		}
		else if (hideIfNone)
		{
			Hide();
		}
	}

	public void OnClick_Dismiss()
	{
		var client = ClientManager.Client;
		// With no current fighter the panel advances without calling the client.
		if (null == _current || client.DoFighterDismiss(_current))
		{
			TryNext(true);
		}
	}
}
