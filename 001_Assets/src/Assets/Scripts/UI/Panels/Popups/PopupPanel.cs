/*
 * Shows queued notifications one at a time in a single modal panel. Callers add event objects
 * through Enqueue. On each update with nothing current, TryNextPopup dequeues the next event and
 * picks a TrySet overload by its runtime type; that overload fills the title, text, cost line and
 * button set. Accept/decline popups report the player's choice back through the event object, and
 * every button or key press advances the queue. New-fighter and new-item events go to their own
 * panels instead, and once the queue is empty this panel resets and hides.
 */
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using System.Collections.Generic;
using System.Text;
using ThePit.Logic;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;

public class PopupPanel : DirePanelBase
{
	public TMPro.TextMeshProUGUI Title;
	public TMPro.TextMeshProUGUI Text;
	public TMPro.TextMeshProUGUI SilverCostText;

	public GameObject OkayButton;
	public GameObject AcceptButton;
	public GameObject GetSilversButton;
	public GameObject CancelButton;
	public GameObject SilverCostContainer;
	/// <summary>
	/// The event being displayed; null means the panel is idle and the next update will pull from
	/// the queue.
	/// </summary>
	private object _current;

	/// <summary>
	/// Pending events in arrival order. Objects of any type can be queued, but only the types
	/// tested in TryNextPopup produce a popup.
	/// </summary>
	private readonly Queue<object> _queue = new Queue<object>();

	public void Enqueue(object obj)
	{
		_queue.Enqueue(obj);
	}
	#region Panel Stuff

	/// <summary>
	/// Escape declines an accept/decline popup so its decline callback still runs; for any other
	/// popup it just moves on to the next one.
	/// </summary>
	internal override void OnEscapePressed()
	{
		if (_current is ShowAcceptDeclineEventArgs ||
			_current is ClientAcceptDeclineEventArgs)
		{
			OnClick_Cancel();
		}
		else
		{
			TryNextPopup(true);
		}
	}

	/// <summary>
	/// Enter accepts an accept/decline popup and dismisses any other kind.
	/// </summary>
	internal override void OnEnterPressed()
	{
		if (_current is ShowAcceptDeclineEventArgs ||
			_current is ClientAcceptDeclineEventArgs)
		{
			OnClick_Accept();
		}
		else
		{
			TryNextPopup(true);
		}
	}

	internal override void OnTabPressed(SbTextInput activeInput)
	{
	}

	/// <summary>
	/// Clears the current event and all labels and hides every button and the cost line, leaving
	/// the panel blank until a TrySet fills it.
	/// </summary>
	private void Reset()
	{
		_current = null;

		Title.text = string.Empty;
		Text.text = string.Empty;
		SilverCostText.text = string.Empty;

		OkayButton.Disable();
		AcceptButton.Disable();
		GetSilversButton.Disable();
		CancelButton.Disable();
		SilverCostContainer.Disable();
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
		// Advances the queue when the panel is hidden, passing false so this path does not call
		// Hide again.
		TryNextPopup(false);
	}

	/// <summary>
	/// While a load is pending nothing happens. Otherwise the panel pulls itself in front of
	/// whatever panel is on top and, when idle, tries the next event.
	/// </summary>
	protected override void OnPanelUpdate()
	{
		if (UiManager.IsLoadPending)
		{
			return;
		}

		var top = SbManager<PanelManager>.Instance.GetTopPanel(false);
		if (top != this)
		{
			BringToFront();
		}

		if (_current == null)
		{
			TryNextPopup(true);
		}
	}

	/// <summary>
	/// Takes the next event, or null on an empty queue, shows this panel and tries each TrySet
	/// overload in turn. The as-cast yields null for the wrong type, so the first matching overload
	/// handles the event. An event of no listed type, or an empty queue, falls through to Reset, so
	/// that event is dropped. The panel hides only when hideIfNone is true.
	/// </summary>
	private void TryNextPopup(bool hideIfNone)
	{
		_current = (_queue.Count == 0) ? null : _queue.Dequeue();
		if (_current != null)
		{
			PanelManager.ShowPanel<PopupPanel>();

			if (TrySet(_current as ShowPopupEventArgs)) return;
			if (TrySet(_current as ShowAcceptDeclineEventArgs)) return;
			if (TrySet(_current as ClientAcceptDeclineEventArgs)) return;
			if (TrySet(_current as ShowNotEnoughMoneyPopupEventArgs)) return;
			if (TrySet(_current as ShowNewFighterEventArgs)) return;
			if (TrySet(_current as ShowNewItemEventArgs)) return;
			if (TrySet(_current as PurchasingPopupEventArgs)) return;
		}

		Reset();
		if (hideIfNone)
		{
			Hide();
		}
	}

	private bool TrySet(ShowPopupEventArgs e)
	{
		if (e == null) return false;
		SetStandardPopup(e.Title, e.Text);
		return true;
	}

	private bool TrySet(PurchasingPopupEventArgs e)
	{
		if (e == null) return false;
		SetStandardPopup(string.Format("Purchase {0}", e.MessageType), e.Message);
		return true;
	}

	private void SetStandardPopup(string title, string text)
	{
		OkayButton.Enable(false);
		AcceptButton.Disable();
		GetSilversButton.Disable();
		CancelButton.Disable();
		SilverCostContainer.Disable();

		Title.text = title;
		Text.text = text;
	}

	private bool TrySet(ShowAcceptDeclineEventArgs e)
	{
		if (e == null) return false;
		SetAcceptDecline(e.Cost, e.Title, e.Text);
		return true;
	}

	private bool TrySet(ClientAcceptDeclineEventArgs e)
	{
		if (e == null) return false;
		SetAcceptDecline(e.Cost, e.Title, e.Text);
		return true;
	}

	/// <summary>
	/// Shows only Accept and Cancel. The sign of the cost picks the cost line: 1500 gives "Costs
	/// 1,500 Silvers", -200 is negated to give "+200 Silvers", and 0 hides the line.
	/// </summary>
	private void SetAcceptDecline(int cost, string title, string text)
	{
		OkayButton.Disable();
		AcceptButton.Enable(true);
		GetSilversButton.Disable();
		CancelButton.Enable(false);

		if (cost > 0)
		{
			SilverCostContainer.Enable(false);
			SilverCostText.text = string.Format("Costs {0} Silvers", cost.ToString("#,0"));
		}
		else if (cost < 0)
		{
			SilverCostContainer.Enable(false);
			SilverCostText.text = string.Format("+{0} Silvers", (-cost).ToString("#,0"));
		}
		else
		{
			SilverCostContainer.Disable();
		}

		Title.text = title;
		Text.text = text;
	}

#pragma warning disable 618

	/// <summary>
	/// Builds the body from the cost and the player's money. A cost of 1 with 40 in hand gives
	/// "That costs 1 Silver!" followed by "(You only have 40)". A missing player counts as 0 money
	/// and gives "(You don't have any)". Any event text is appended on a new line.
	/// </summary>
	private bool TrySet(ShowNotEnoughMoneyPopupEventArgs e)
	{
		if (e == null) return false;

		int cost = e.Cost;

		var player = ClientManager.MyPlayer;
		int myMoney = player != null ? player.Money.Value : 0;

		var sb = new StringBuilder();
		sb.Append("That costs ");
		sb.Append(cost.ToString("#,0"));
		sb.Append(cost == 1 ? " Silver!\n" : " Silvers!\n");
		if (myMoney > 0)
		{
			sb.Append("(You only have ");
			sb.Append(myMoney.ToString("#,0"));
			sb.Append(")");
		}
		else
		{
			sb.Append("(You don't have any)");
		}

		if (!string.IsNullOrEmpty(e.Text))
		{
			sb.Append("\n");
			sb.Append(e.Text);
		}

		AcceptButton.Disable();

		// Players below level 5 with fewer than 3 total logins get only an Okay button; everyone
		// else gets Get Silvers and Cancel.
		const int threshold = 3;
		int loginCount = SbConfigManager.GetTotalLogins();
		bool shouldShowBackdoor = player != null && player.Level < 5 && loginCount < threshold;

		if (shouldShowBackdoor)
		{
			OkayButton.Enable(true);
			GetSilversButton.Disable();
			CancelButton.Disable();
		}
		else
		{
			OkayButton.Disable();
			GetSilversButton.Enable(true);
			CancelButton.Enable(false);
		}

		SilverCostContainer.Enable(false);
		SilverCostText.text = string.Format("Costs {0} Silvers", cost.ToString("#,0"));

		Title.text = e.Title;
		Text.text = sb.ToString();

		return true;
	}
#pragma warning restore 618
	/// <summary>
	/// Forwards the fighter to NewFighterPanel, opening that panel if it is missing or inactive.
	/// Reset then nulls _current, so the next update moves on to the next event or hides this
	/// panel.
	/// </summary>
	private bool TrySet(ShowNewFighterEventArgs e)
	{
		if (e == null) return false;
		var newFighterPopup = PanelManager.GetPanel<NewFighterPanel>();
		if (newFighterPopup == null || newFighterPopup.gameObject.activeSelf == false)
		{
			newFighterPopup = PanelManager.ShowPanel<NewFighterPanel>();
		}
		newFighterPopup.Set(e.Fighter);
		Reset();
		return true;
	}

	/// <summary>
	/// Same flow as the fighter case, using NewItemPanel.
	/// </summary>
	private bool TrySet(ShowNewItemEventArgs e)
	{
		if (e == null) return false;
		var newItemPopup = PanelManager.GetPanel<NewItemPanel>();
		if (newItemPopup == null || newItemPopup.gameObject.activeSelf == false)
		{
			newItemPopup = PanelManager.ShowPanel<NewItemPanel>();
		}
		newItemPopup.Set(e.Item);
		Reset();
		return true;
	}
	#endregion

	public void OnClick_Okay()
	{
		TryNextPopup(true);
	}

	/// <summary>
	/// Opens NotEnoughSilversPanel, then advances the queue.
	/// </summary>
	public void OnClick_GetSilvers()
	{
		PanelManager.ShowPanel<NotEnoughSilversPanel>();
		TryNextPopup(true);
	}

	/// <summary>
	/// A ShowAcceptDeclineEventArgs is accepted with the client passed in, a
	/// ClientAcceptDeclineEventArgs without it; any other event is only dismissed.
	/// </summary>
	public void OnClick_Accept()
	{
		var accept = _current as ShowAcceptDeclineEventArgs;
		if (accept == null)
		{
			var clientAccept = _current as ClientAcceptDeclineEventArgs;
			if (clientAccept != null)
			{
				clientAccept.Accept();
			}
		}
		else
		{
			accept.Accept(ClientManager.Client);
		}
		TryNextPopup(true);
	}

	/// <summary>
	/// Declines through the same two event types as OnClick_Accept, then advances.
	/// </summary>
	public void OnClick_Cancel()
	{
		var accept = _current as ShowAcceptDeclineEventArgs;
		if (accept == null)
		{
			var clientAccept = _current as ClientAcceptDeclineEventArgs;
			if (clientAccept != null)
			{
				clientAccept.Decline();
			}
		}
		else
		{
			accept.Decline(ClientManager.Client);
		}
		TryNextPopup(true);
	}
}
