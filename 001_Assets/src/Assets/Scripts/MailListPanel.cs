/*
 * Shows the player's mailbox one page at a time, rebuilding the list every frame from
 * client.GetMailboxPage for the current page. Paging back takes effect at once. Paging forward
 * only sets a flag, which the per-frame update resolves by probing the next page and advancing
 * only if that page holds items. Row buttons come from a pool that grows to the largest page seen
 * and hides rows it does not need. An empty-mailbox warning appears only after several seconds
 * without any rows.
 */
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Players;
using System.Collections.Generic;

public class MailListPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public ScrollRect ListScroll;
    public GameObject ButtonContainer;
    public GameObject EmptyQueryWarning;
    public GameObject MailEveryoneButton;
    public MailListButton ButtonPrefab;
    public TextMeshProUGUI PageText;

    private MailItem[] _activeItems;
    /// <summary>
    /// Zero-based page index; the label adds one, so page 0 reads "Page 1".
    /// </summary>
    private byte _activePage;
    /// <summary>
    /// Time.time before which the empty warning stays hidden; Reset does not clear it.
    /// </summary>
    private float _showEmptyWarningTime;
    private readonly List<MailListButton> _buttons = new List<MailListButton>();
    /// <summary>
    /// Pending forward request. It stays set across frames until the next page returns items or
    /// paging back clears it.
    /// </summary>
    private bool _tryPageForward;

    private void Reset()
    {
        this.TitleText.text = string.Empty;
        this.PageText.text = string.Empty;
        this._activeItems = null;
        this._activePage = 0;
        this._tryPageForward = false;
        SbBehaviour.Disable(this.EmptyQueryWarning);
        SbBehaviour.Disable(this.MailEveryoneButton);
        this.ListScroll.verticalNormalizedPosition = 1;
        // Buttons are hidden, not destroyed, so the pool is reused when the panel opens again.
        this._buttons.ForEach(o => o.Disable());
    }

    protected override void OnPanelAwake()
    {
        this.Reset();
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
        this.Reset();
    }

    protected override void OnPanelUpdate()
    {
        var client = ClientManager.Client;

        if (client == null || client.MyPlayer == null)
        {
            this.Hide();
            return;
        }

        if (this._tryPageForward)
        {
            var items = client.GetMailboxPage((byte) (this._activePage + 1));

            if (items != null && items.Length > 0)
            {
                this._tryPageForward = false;
                this._activePage++;
                this.ListScroll.verticalNormalizedPosition = 1;
            }
        }

        this._activeItems = client.GetMailboxPage(this._activePage);

        var myPlayer = client.MyPlayer;

        SbBehaviour.SetEnabled(this.MailEveryoneButton, myPlayer.StaffMember);

        this.TitleText.text = "My Mailbox (" + myPlayer.ClientMailbox.NewMailCount + " New)";
        this.PageText.text = "Page " + (this._activePage + 1);

        var index = 0;

        if (this._activeItems != null)
        {
            // The pool only grows. A page of 7 items after a page of 10 reuses the first 7
            // buttons, and the loop at the end disables the other 3.
            while (this._buttons.Count < this._activeItems.Length)
            {
                var newButton = Instantiate(this.ButtonPrefab);

                newButton.transform.SetParent(this.ButtonContainer.transform, false);
                this._buttons.Add(newButton);
            }

            foreach (var item in this._activeItems)
            {
                var button = this._buttons[index];

                button.Set(item);
                index++;
            }

            // Every frame with rows pushes the deadline 4 seconds ahead. An empty page therefore
            // shows the warning only 4 seconds after rows were last seen.
            if (index > 0)
                this._showEmptyWarningTime = Time.time + 4.0f;
        }

        SbBehaviour.SetEnabled(this.EmptyQueryWarning, Time.time >= this._showEmptyWarningTime && !(index > 0));

        for (; index < this._buttons.Count; index++)
            this._buttons[index].Disable();
    }

    public void OnClick_PageBack()
    {
        this._tryPageForward = false;

        // Page 0 is the first page, so paging back there does nothing beyond cancelling a pending
        // forward move.
        if (this._activePage <= 0)
            return;

        this._activePage--;
        this.ListScroll.verticalNormalizedPosition = 1;
    }

    public void OnClick_PageForward()
    {
        this._tryPageForward = true;
    }

    public void OnClick_MailEveryone()
    {
        var createMailingListPanel = PanelManager.ShowPanel<CreateMailPanel>();
        createMailingListPanel.SetMailEveryone();
    }
}
