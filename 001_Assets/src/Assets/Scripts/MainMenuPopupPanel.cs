/*
 * Popup version of the main menu header. Each frame it shows the local player's name, title and
 * new-mail count, and lights an icon while any of the player's squads is in battle. It hides
 * itself when there is no player or when Tab is pressed.
 */
using TMPro;
using ThePit.Logic;
using System.Linq;
using UnityEngine;
using Brarator.Unity;

public class MainMenuPopupPanel : DirePanelBase
{
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;
    public GameObject SquadInCombatIcon;

    internal override void OnTabPressed(SbTextInput activeInput)
    {
        Hide();
    }

    protected override void OnPanelAwake()
    {
        MyPlayerName.text = string.Empty;
        MyPlayerTitle.text = string.Empty;
        NewMailCount.text = string.Empty;
        SbBehaviour.Disable(SquadInCombatIcon);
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
        var myPlayer = ClientManager.MyPlayer;

        if (myPlayer == null)
        {
            Hide();
            return;
        }

        MyPlayerName.text = myPlayer.Name;
        MyPlayerTitle.text = myPlayer.MyTitle;

        int count = myPlayer.ClientMailbox.NewMailCount;
        NewMailCount.text = count <= 0 ? string.Empty : count.ToString();
        // Any stops at the first squad in battle; with no squads the icon is off.
        SbBehaviour.SetEnabled(SquadInCombatIcon, myPlayer.MySquads.Any(o => o.BattleStatus.InBattle));
    }
}
