/*
 * Shows one chat event as text and counts its remaining duration down each frame. Alpha fades
 * during the last second, and the line clears itself at zero. Set replaces the event, or clears
 * the line when the event is null or the duration is not positive. The owning log reads Event and
 * Duration back so it can shift lines up. Clicking a TMP link acts on the linked object: a left
 * click inspects it, and other buttons open a private chat for players or link the object in chat.
 * Clicks that reach no link object go to the camera manager when passthrough is on.
 */
using Brarator.Unity;
using ThePit.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChatEventLogLine : SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private TextMeshProUGUI _text;
    private DireChatEventArgs _event;
    private float _duration;
    private bool _passClicksThroughToWorld;

    public bool IsEmpty
    {
        get { return _event == null; }
    }

    public DireChatEventArgs Event
    {
        get { return _event; }
    }

    public float Duration
    {
        get { return _duration; }
    }

    void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
        Clear();
    }

    public void Set(DireChatEventArgs e, float duration, float fontSize, bool passClicksThroughToWorld)
    {
        _passClicksThroughToWorld = passClicksThroughToWorld;
        _text.fontSize = fontSize;
        if (e != null && duration > 0)
        {
            _event = e;
            _duration = duration;
            _text.text = _event.Text;
            // Alpha starts at the remaining duration when it is under one second. A line shifted
            // in with 0.4 seconds left therefore shows at 0.4 instead of jumping to full opacity.
            _text.alpha = _duration < 1 ? _duration : 1;
        }
        else
        {
            Clear();
        }
    }

    public void Clear()
    {
        // _text is null when no TextMeshProUGUI component was found.
        if (_text != null)
        {
            _text.text = string.Empty;
            _text.alpha = 1;
        }
        _event = null;
        _duration = 0;
    }

    public void Update()
    {
        if (_event == null) return;

        _duration -= Time.deltaTime;
        if (_duration <= 0)
        {
            Clear();
        }
        else if (_duration < 1)
        {
            _text.alpha = _duration;
        }
    }

    // Process a click event
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_event != null)
        {
            // The press position and press camera are tested, not the release, so the link under
            // the press decides the action.
            Vector2 position = eventData.pressPosition;
            Camera uiCam = eventData.pressEventCamera;
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_text, position, uiCam);
            Debug.Log("LINK INDEX = " + linkIndex);
            if (linkIndex >= 0)
            {
                var pitObject = _event.GetLinkObject(linkIndex);
                if (pitObject != null)
                {
                    Debug.Log("ChatEventLogLine.OnPointerClick -- Link Object: " + pitObject);
                    if (eventData.button == PointerEventData.InputButton.Left)
                    {
                        UiManager.Inspect(pitObject as PitObject);
                    }
                    else
                    {
                        if (pitObject is ThePit.Logic.Players.PitPlayer)
                        {
                            UiManager.BeginPrivateChat((ThePit.Logic.Players.PitPlayer)pitObject);
                        }
                        else
                        {
                            UiManager.LinkInChat(pitObject as PitObject);
                        }
                    }
                }
                else if (_passClicksThroughToWorld)
                {
                    DireCameraManager.OnUiClick(eventData);
                }
            }
            else if (_passClicksThroughToWorld)
            {
                DireCameraManager.OnUiClick(eventData);
            }
        }
        else if (_passClicksThroughToWorld)
        {
            DireCameraManager.OnUiClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Do nothing
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Do nothing
    }
}
