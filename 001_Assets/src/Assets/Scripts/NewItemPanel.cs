/*
 * Shows newly received items one at a time, together with their scrap value. Set only queues an
 * item. While none is current, each update dequeues the next, re-shows the panel and fills the one
 * button made at awake. Scrap advances only when the client accepts it, and an empty queue hides
 * the panel.
 */
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Items;
using TMPro;
using UnityEngine;

public class NewItemPanel : DirePanelBase
{
	public ItemButton ButtonPrefab;
	public GameObject Container;
	public TextMeshProUGUI ScrapValue;

	ItemButton _button;
	PitItem _current;
	readonly Queue<PitItem> _queue = new Queue<PitItem>();

	public void Set(PitItem item)
	{
		_queue.Enqueue(item);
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
		// Hiding discards the current item and re-shows the panel for the next queued one; false
		// prevents a nested Hide call.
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
			PanelManager.ShowPanel<NewItemPanel>();
			_button.Set(_current, true, null, false);
			// The format adds group separators, so 12500 becomes "12,500 Silvers" under a culture
			// that uses commas.
			ScrapValue.text = _current.ScrapValue.ToString("#,0") + " Silvers";
		}
		else if (hideIfNone)
		{
			Hide();
		}
	}

	public void OnClick_Scrap()
	{
		var client = ClientManager.Client;
		// A null current item advances without contacting the client.
		if (null == _current || client.DoItemScrap(_current))
		{
			TryNext(true);
		}
	}
}
