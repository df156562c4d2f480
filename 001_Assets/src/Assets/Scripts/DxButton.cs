/*
 * Shows a button label either as a single title or as a title with a subtitle. On click it calls a
 * caller-supplied callback with a state object. Awake and OnDisable both run Reset, which clears
 * the callback and all texts, so a re-enabled button needs Set again.
 */
using System;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DireButton : SbBehaviour
{
    public TextMeshProUGUI ButtonTextNoSubtitle;
    public TextMeshProUGUI ButtonTextWithSubtitle;
    public TextMeshProUGUI ButtonTextSubtitle;

    public Image ButtonForeground;

    void Awake()
    {
        Reset();
    }

    private void OnDisable()
    {
        Reset();
    }

    private void Reset()
    {
        _callbackState = null;
        _callback = null;

        if (ButtonTextNoSubtitle != null) ButtonTextNoSubtitle.text = string.Empty;
        if (ButtonTextWithSubtitle != null) ButtonTextWithSubtitle.text = string.Empty;
        if (ButtonTextSubtitle != null) ButtonTextSubtitle.text = string.Empty;
    }

    private object _callbackState;
    private Action<DireButton, object> _callback;
    public void Set(string text, string subtitle, Color32 textColor, Action<DireButton, object> onClickCallback, object onClickState)
    {
        Enable();

        // An empty subtitle uses the single-title label only if that label exists. Otherwise the
        // subtitle layout is used when both of its labels exist. With neither, no label changes,
        // but the callback is still stored.
        if (ButtonTextNoSubtitle != null && string.IsNullOrEmpty(subtitle))
        {
            if (ButtonTextWithSubtitle != null) Disable(ButtonTextWithSubtitle.gameObject);
            if (ButtonTextSubtitle != null) Disable(ButtonTextSubtitle.gameObject);

            Enable(ButtonTextNoSubtitle.gameObject, false);

            ButtonTextNoSubtitle.text = text;
            ButtonTextNoSubtitle.color = textColor;
        }
        else if (ButtonTextWithSubtitle != null && ButtonTextSubtitle != null)
        {
            if (ButtonTextNoSubtitle != null) Disable(ButtonTextNoSubtitle.gameObject);

            Enable(ButtonTextWithSubtitle.gameObject, false);
            Enable(ButtonTextSubtitle.gameObject, false);

            ButtonTextWithSubtitle.text = text;
            ButtonTextWithSubtitle.color = textColor;
            ButtonTextSubtitle.text = subtitle;
        }

        _callback = onClickCallback;
        _callbackState = onClickState;
    }

    public void OnClick()
    {
        if (_callback != null)
        {
            _callback(this, _callbackState);
        }
    }
}
