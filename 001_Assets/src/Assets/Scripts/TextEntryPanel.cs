using System;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextEntryPanel : DirePanelBase
{
	private const int NAME_LENGTH = 22;
	private const int PLAYER_NAME_LENGTH = 12;
	private const int NUMBER_LENGTH = 12;

	public SbTextInput SbInput;
	public TextMeshProUGUI TitleText;

	private Action<string> _onSubmit;

	internal override void OnTabPressed(SbTextInput activeInput)
	{
		SbInput.ActivateInput();
	}

	internal override void OnEnterPressed()
	{
		OnClick_Submit();
	}

	private void Reset()
	{
		TitleText.text = string.Empty;
		SbInput.Text = string.Empty;
		SbInput.PlaceholderText = string.Empty;
		SbInput.DeactivateInput();
		_onSubmit = null;
	}

	public void SetFighterName(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NAME_LENGTH, InputField.ContentType.Name, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetItemName(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NAME_LENGTH, InputField.ContentType.Name, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetGuildName(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NAME_LENGTH, InputField.ContentType.Name, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetPlayerName(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, PLAYER_NAME_LENGTH, InputField.ContentType.Alphanumeric, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetPlayerTitle(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NAME_LENGTH, InputField.ContentType.Standard, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetPromoCode(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NAME_LENGTH, InputField.ContentType.Alphanumeric, InputField.LineType.SingleLine, onSubmit);
	}

	public void SetGuildMotd(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, 0, InputField.ContentType.Standard, InputField.LineType.MultiLineNewline, onSubmit);
	}

	public void SetFloat(string title, string inputHint, Action<string> onSubmit)
	{
		Set(title, inputHint, NUMBER_LENGTH, InputField.ContentType.DecimalNumber, InputField.LineType.SingleLine, onSubmit);
	}

	private void Set(string title, string inputHint, int characterLimit, InputField.ContentType content, InputField.LineType lineType, Action<string> onSubmit)
	{
		Reset();
		TitleText.text = title;
		SbInput.Set(inputHint, characterLimit, content, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, lineType);
		_onSubmit = onSubmit;

		if (!SbConfigManager.IS_MOBILE)
		{
			SbInput.ActivateInput(string.Empty, false);
		}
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

	public void OnClick_Submit()
	{
		var text = SbInput.Text;
		var onSubmit = _onSubmit;
		Hide();
		onSubmit?.Invoke(text);
	}

	public void OnClick_Cancel()
	{
		Hide();
	}
}
