/*
 * Main menu header that shows the local player's name, title and new-mail count each frame, and
 * hides itself once no player is available. Escape and Enter are routed to the base panel's
 * settings and chat actions.
 */
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;

public class MainMenuPanel : DirePanelBase
{
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;

    internal override void OnEscapePressed()
    {
        this.DirePanelBase_Settings(false);
    }

    internal override void OnEnterPressed()
    {
        this.DirePanelBase_Chat(false);
    }

    protected override void OnPanelAwake()
    {
        this.MyPlayerName.text = string.Empty;
        this.MyPlayerTitle.text = string.Empty;
        this.NewMailCount.text = string.Empty;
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
    }

    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;

        if (myPlayer == null)
        {
            this.Hide();
            return;
        }

        this.MyPlayerName.text = myPlayer.Name;
        this.MyPlayerTitle.text = myPlayer.MyTitle;

        int count = myPlayer.ClientMailbox.NewMailCount;
        // A count of zero or below leaves the badge blank instead of showing "0".
        this.NewMailCount.text = count <= 0 ? string.Empty : count.ToString();
    }
}
