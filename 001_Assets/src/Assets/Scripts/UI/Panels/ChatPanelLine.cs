/*
 * One chat line drawn in a TextMeshPro label. It keeps the chat event it shows, so clicks on
 * embedded links can be resolved to game objects. A left click inspects the linked object; other
 * buttons start a private chat with a linked player, or link any other object into chat. Disabling
 * clears text and event, so a pooled line ignores clicks until Set runs again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;


public class ChatPanelLine : SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private TextMeshProUGUI _text;
    private DireChatEventArgs _event;

    private void Awake()
    {
        // The label must sit on the same GameObject, since every other method uses this reference.
        _text = GetComponent<TextMeshProUGUI>();
        _text.text = string.Empty;
    }

    private void OnDisable()
    {
        _text.text = string.Empty;
        _event     = null;
    }


    public void SetWordWrapping(bool value)
    {
        _text.enableWordWrapping = value;
    }

    public void Set(DireChatEventArgs e, float fontSize)
    {
        Enable();
        _event           = e;
        _text.fontSize   = fontSize;
        _text.text       = e.Text;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("ChatPanelLine.OnPointerClick ENTER");
        if (_event == null) return;
        // The press position is used, so the link hit is where the click began rather than where
        // it ended.
        var pos    = eventData.pressPosition;
        var camera = eventData.pressEventCamera;

        // NOTE: Canvas must be Screen Space : Overlay for the camera to be null.
        var index  = TMP_TextUtilities.FindIntersectingLink(_text, pos, camera);
        Debug.Log("ChatPanelLine.OnPointerClick -- LINK INDEX = " + index);
        // FindIntersectingLink yields -1 when no link lies under the point. The event maps the
        // index to an object, and a null result ends the click.
        var o      = _event.GetLinkObject(index);
        if (o == null) return;
        Debug.Log("ChatPanelLine.OnPointerClick -- Link Object: " + o);

        // Left click inspects, right~middle clicks will link or start private chat.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            UiManager.Inspect(o as PitObject);
        }
        else
        {
            // Players get a private chat; any other linked object is inserted into chat as a link.
            if (o is PitPlayer) UiManager.BeginPrivateChat((PitPlayer)o);
            else                UiManager.LinkInChat(o as PitObject);
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

}
