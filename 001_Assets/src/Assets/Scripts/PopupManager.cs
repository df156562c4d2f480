/*
 * Routes popup requests and controls a full-screen blocking overlay. Every popup-related event
 * type published through MessageManager is subscribed on awake and handed to a PopupPanel queue.
 * The static Show helpers publish such events, so they reach the panel only once this manager has
 * subscribed. BlockUi and UnblockUi toggle the overlay along with its text, optional tip and
 * optional progress bar.
 */
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using System;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using TMPro;
using UnityEngine;

public class PopupManager : SbManager<PopupManager>
{
    public GameObject BlockingOverlay;
    public TextMeshProUGUI BlockingOverlayText;
    public TextMeshProUGUI TipText;
    public GameObject TipBackground;
    public UiBar ProgressBar;
    public TextMeshProUGUI ProgressBarText;

    protected override void OnManagerAwake()
    {
        // Starts with the overlay hidden and its texts cleared.
        UnblockUi();

        // Every subscribed type goes to the same handler, which queues it on the panel without
        // checking its type.
        MessageManager.Subscribe<ShowPopupEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowAcceptDeclineEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ClientAcceptDeclineEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNotEnoughMoneyPopupEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNewFighterEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNewItemEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<PurchasingPopupEventArgs>(this, OnPopupEvent);
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
    }

    /// <summary>
    /// Each event is queued on the panel returned by PanelManager.ShowPanel rather than displayed
    /// directly here.
    /// </summary>
    private static void OnPopupEvent(object e)
    {
        PopupPanel panel = PanelManager.ShowPanel<PopupPanel>();
        panel.Enqueue(e);
    }


    public static void Show(string title, string text)
    {
        ShowPopupEventArgs e = new ShowPopupEventArgs(title, text);
        MessageManager.Publish(e);
    }

    /// <summary>
    /// The callbacks are stored in the event and run only when something calls Accept or Decline on
    /// it.
    /// </summary>
    public static void ShowAcceptDecline(int cost, string title, string text, Action onAccept, Action onDecline)
    {
        ClientAcceptDeclineEventArgs e = new ClientAcceptDeclineEventArgs(cost, title, text, onAccept, onDecline);
        MessageManager.Publish(e);
    }

    /// <summary>
    /// Can be called again while blocked to update the text, tip and progress. The progress bar
    /// appears only when progressPercent is 0 or more and progressBarText is non-empty, so the
    /// default of -1 hides it.
    /// </summary>
    public static void BlockUi(string text, string tip = null, string progressBarText = null, float progressPercent = -1)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.BlockingOverlay.Enable(false);
        Instance.BlockingOverlayText.text = text;
        Instance.TipText.text = tip;
        // The tip background appears only for a non-empty tip.
        Instance.TipBackground.SetEnabled(!string.IsNullOrEmpty(tip));

        if (progressPercent >= 0 && !string.IsNullOrEmpty(progressBarText))
        {
            Instance.ProgressBar.gameObject.Enable(false);
            Instance.ProgressBarText.text = progressBarText;
            Instance.ProgressBar.Percent = progressPercent;
        }
        else
        {
            Instance.ProgressBar.gameObject.Disable();
        }
    }

    /// <summary>
    /// Hides the overlay and clears its texts but leaves the tip background and progress bar
    /// objects as they are; the next BlockUi call sets both again.
    /// </summary>
    public static void UnblockUi()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.BlockingOverlay.Disable();
        Instance.BlockingOverlayText.text = string.Empty;
        Instance.TipText.text = string.Empty;
        Instance.ProgressBarText.text = string.Empty;
    }
}

/// <summary>
/// Popup request carrying a cost, title, text and optional accept and decline callbacks.
/// </summary>
public class ClientAcceptDeclineEventArgs : GameEventArgs
{
    public readonly int Cost;
    public readonly string Title;
    public readonly string Text;
    private readonly Action _onAccept;
    private readonly Action _onDecline;

    public ClientAcceptDeclineEventArgs(int cost, string title, string text, Action onAccept, Action onDecline)
    {
        Cost = cost;
        Title = title;
        Text = text;
        _onAccept = onAccept;
        _onDecline = onDecline;
    }
    public override ChatFilterType Filter => ChatFilterType.Debug;

    public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
    {
    }

    /// <summary>
    /// A null callback is skipped, so either choice can be left without an action.
    /// </summary>
    public void Accept()
    {
        _onAccept?.Invoke();
    }

    public void Decline()
    {
        _onDecline?.Invoke();
    }
}
