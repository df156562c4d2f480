/*
 * Asks for a whole number under a title and returns it, with an optional caller object, to a
 * callback. Hide clears the title, callback and state, so every request needs a new Set.
 */
using System;
using ThePit.Logic;
using TMPro;
using UnityEngine;

public class SelectNumberPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    private Action<int, object> _callback;
    private object _state;

    public void Set(string title, Action<int, object> callback, object state = null)
    {
        TitleText.text = title;
        _callback = callback;
        _state = state;
    }

    /// <summary>
    /// Marked new because it hides the base class's Reset. Awake and hide call it so that no title
    /// or callback is left from an earlier request.
    /// </summary>
    private new void Reset()
    {
        TitleText.text = string.Empty;
        _callback      = null;
        _state         = null;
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
        Reset();
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_Submit(int value)
    {
        // Callback and state are copied before Hide because Hide resets both fields to null.
        Action<int, object> callback = _callback;
        object              state    = _state;
        Hide();
        callback?.Invoke(value, state);
    }
}
