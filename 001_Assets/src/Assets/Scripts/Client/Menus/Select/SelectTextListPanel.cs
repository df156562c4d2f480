/*
 * Shows a titled, scrollable list of text options as pooled buttons and returns the one clicked to
 * a callback. Set resets the panel, stores the options and builds the buttons at once. Each update
 * enumerates the options again, grows the button pool when needed, fills one button per option and
 * hides the rest. A click hides the panel and passes the option, which each button carries as its
 * state, to the callback.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectTextListPanel : DirePanelBase
{
    public ScrollRect ListScroll;
    public GameObject Container;
    public GameObject EmptyQueryWarning;
    public DireButton ButtonPrefab;
    public TextMeshProUGUI TitleText;
    private Action<ISelectTextOption> _callback;
    private IEnumerable<ISelectTextOption> _options;
    /// <summary>
    /// Buttons are created as needed and kept. Extra buttons are disabled rather than destroyed, so
    /// a shorter list later reuses them.
    /// </summary>
    private readonly List<DireButton> _pool = new List<DireButton>();

    public void Set(string title, IEnumerable<ISelectTextOption> options, Action<ISelectTextOption> onSelectCallback)
    {
        Reset();
        TitleText.text = title;
        _callback      = onSelectCallback;
        _options       = options;
        // Called straight away so the buttons exist before the first update.
        OnPanelUpdate();
    }

    private new void Reset()
    {
        EmptyQueryWarning.Disable();
        ListScroll.verticalNormalizedPosition = 1.0f;
        TitleText.text = string.Empty;
        _pool.ForEach(o => o.Disable());
        _callback = null;
        _options  = null;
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
        // When there are no options, for example after Reset, the panel hides itself instead of
        // drawing an empty list.
        if (_options == null)
        {
            Hide();
            return;
        }

        int i = 0;
        foreach (ISelectTextOption o in _options)
        {
            // Adds buttons until index i exists. Showing 5 options with 3 pooled buttons creates 2
            // more.
            while (i >= _pool.Count)
            {
                DireButton buttonInstance = Instantiate(ButtonPrefab);
                buttonInstance.transform.SetParent(Container.transform, false);
                _pool.Add(buttonInstance);
            }

            DireButton button = _pool[i];
            // A selected option is marked with asterisks and green text, so "Sword" shows as "*
            // Sword *". The option itself is passed as the button's state.
            button.Set(o.IsSelected ? "* " + o.Text + " *" : o.Text, o.Subtitle, o.IsSelected ? Color.green : Color.white,
                OnClickCallback, o);
            i++;
        }
        
        // The empty warning shows only when the sequence gave no options.
        EmptyQueryWarning.SetEnabled(i <= 0);
        for (; i < _pool.Count; i++)
            _pool[i].gameObject.Disable();
    }

    private void OnClickCallback(DireButton button, object state)
    {
        Action<ISelectTextOption> callback = _callback;
        Hide();
        // The cast holds because every button receives its ISelectTextOption as state when it is
        // filled in OnPanelUpdate.
        callback?.Invoke((ISelectTextOption)state);
    }
}
