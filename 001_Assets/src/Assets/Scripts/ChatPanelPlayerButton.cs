/*
 * Shows one player as an entry in the chat player list. Set fills in the name, colour and online
 * and staff icons, and stores the player for both click paths. OnClick inspects that player, while
 * the pointer handler opens a private chat on any non-left button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Players;


public class ChatPanelPlayerButton : SbBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI PlayerNameText;
    public GameObject IsOnlineIcon;
    public GameObject StaffIcon;

    /// <summary>
    /// Unset until Set is called; both click handlers pass it to UiManager.
    /// </summary>
    private PitPlayer _player;


    public void Set(PitPlayer player)
    {
        Enable();
        _player                 = player;
        PlayerNameText.text     = player.Name;
        PlayerNameText.color    = UiManager.GetColor(player);

        SetEnabled(IsOnlineIcon, player.OnlineStatus.IsOnline);
        SetEnabled(StaffIcon, player.StaffMember);
    }


    public void OnClick()
    {
        UiManager.Inspect(_player);
    }

    /// <summary>
    /// A left click is ignored here, so inspecting happens only through OnClick.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Right or Middle click begins private chat:
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            UiManager.BeginPrivateChat(_player);
        }
    }

}
