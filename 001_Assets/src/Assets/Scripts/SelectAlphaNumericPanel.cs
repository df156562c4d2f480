/*
 * A reusable text-entry panel with on-screen letter and number grids. The caller supplies a title,
 * an input hint, a spaces rule and a submit callback through Set. Every update strips the input to
 * alphanumeric characters, keeping spaces only when allowed, so typed text and text added from the
 * grids are cleaned the same way before submit.
 */
using System;
using NUtility.Shared;
using TMPro;
using UnityEngine;
using Brarator.Unity;

[AddComponentMenu("")]
public class SelectAlphaNumericPanel : DirePanelBase
{
	public SbTextInput SbInput;
	public GameObject LetterGrid;
	public GameObject NumberGrid;
	public TextMeshProUGUI TitleText;
	
	private Action<string, SelectAlphaNumericPanel> _onSubmit;
	private bool _allowSpaces;

	internal override void OnTabPressed(SbTextInput activeInput)
	{
		SbInput.ActivateInput();
	}

	private void Reset()
	{
		LetterGrid.Enable();
		NumberGrid.Disable();
		
		TitleText.text = string.Empty;
		SbInput.Text = string.Empty;
		SbInput.PlaceholderText = string.Empty;
		SbInput.DeactivateInput();
		_onSubmit = null;
	}
	
	public void Set(string title, string inputHint, bool allowSpaces, Action<string, SelectAlphaNumericPanel> onSubmit, object state)
	{
		Reset();
		TitleText.text = title;
		SbInput.PlaceholderText = inputHint;
		
		// On mobile the input is not focused automatically.
		if (!SbConfigManager.IS_MOBILE)
		{
			SbInput.ActivateInput(string.Empty, false);
		}
		
		_allowSpaces = allowSpaces;
		_onSubmit = onSubmit;
	}

	protected override void OnPanelAwake()
	{
		Reset();
		SbInput.OnSubmit = OnSubmit;
	}

	private void OnSubmit(string text)
	{
		// The panel passes itself to the callback so the caller can clear or hide it.
		_onSubmit?.Invoke(text, this);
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
		var t = SbInput.Text;
		var r = RegexHelper.StripToAlphaNumeric(t, _allowSpaces);

		// Writes back only when stripping removed something, so unchanged text is not reassigned
		// on every update.
		if (!string.Equals(t, r))
		{
			SbInput.Text = r;
		}
	}

	public void OnClick_ToggleNumbers()
	{
		if (LetterGrid.activeSelf)
		{
			LetterGrid.Disable();
			NumberGrid.Enable();
		}
		else
		{
			LetterGrid.Enable();
			NumberGrid.Disable();
		}
	}

	public void OnClick_Submit(string value)
	{
		SbInput.Text += value;
	}

	public void OnClick_Delete()
	{
		SbInput.Text = string.Empty;
	}
}
