/*
 * Runs the login panel. When shown, it fills the account and password fields from the stored login
 * config, and every update it passes the account text through
 * RegexHelper.StripToAlphaNumericSpecial. Login goes to the client manager only when no EULA is
 * shown first. A coroutine started with the panel polls the message URL and writes the text into a
 * scrollable label. It retries 5 seconds after an error and refreshes 60 seconds after a success.
 * The remember-password toggle and the create-account prompt flag are stored through the config
 * manager.
 */
using NUtility.Shared;
using Brarator.Unity;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MotdPanel : DirePanelBase
{
	public GameObject CreateAccountPromptDialog;
	public SbTextInput SbAccountInput;
	public SbTextInput SbPasswordInput;
	public ScrollRect MotdScroll;
	public Image RememberPasswordForeground;
	public TextMeshProUGUI RememberPasswordText;
	public TextMeshProUGUI MotdText;
	public TextMeshProUGUI VersionText;

	public string AccountText { get { return SbAccountInput.Text; } set { SbAccountInput.Text = value; } }
	public string PasswordText { get { return SbPasswordInput.Text; } set { SbPasswordInput.Text = value; } }

	internal override void OnEscapePressed()
	{
		DirePanelBase_Settings(false);
	}

	/// <summary>
	/// Tab swaps focus from the account field to the password field, and from any other input,
	/// including the password field, back to the account field.
	/// </summary>
	internal override void OnTabPressed(SbTextInput activeInput)
	{
		if (activeInput == SbAccountInput)
		{
			SbPasswordInput.ActivateInput();
		}
		else
		{
			SbAccountInput.ActivateInput();
		}
	}

	protected override void OnPanelAwake()
	{
		SbBehaviour.Disable(CreateAccountPromptDialog);
	}

	protected override void OnPanelStart()
	{
		VersionText.text = SbConfigManager.ClientVersionIdentity;
		SetMotd("Loading the Message of the Day...\n\nCheck your network connection if this fails!");
		StartCoroutine(LoadMotdFile());
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
		var loginConfig = SbConfigManager.GetLoginConfig();
		if (loginConfig != null)
		{
			SbBehaviour.SetEnabled(CreateAccountPromptDialog, !loginConfig.ClosedCreateAccountPrompt);
			UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, loginConfig.RememberPassword);
			AccountText = loginConfig.LastName;
			// The saved password is restored only when remembering is on and a last account name
			// exists; otherwise the field is cleared.
			if (loginConfig.RememberPassword && !string.IsNullOrEmpty(loginConfig.LastName))
			{
				PasswordText = SbConfigManager.GetLastPassword();
			}
			else
			{
				PasswordText = string.Empty;
			}
		}
		else
		{
			SbBehaviour.Enable(CreateAccountPromptDialog, false);
			AccountText = string.Empty;
			PasswordText = string.Empty;
		}
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		// synchronize ui elements
		var loginConfig = SbConfigManager.GetLoginConfig();
		// A missing config shows the toggle as on.
		UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, loginConfig == null || loginConfig.RememberPassword);
		// account name validation
		var account = SbAccountInput.Text;
		var accountRemovedSpaces = RegexHelper.StripToAlphaNumericSpecial(account, false, false);
		// The text is written back only when filtering changed it, so an unchanged field is not
		// reassigned every frame.
		if (!string.Equals(account, accountRemovedSpaces))
		{
			SbAccountInput.Text = accountRemovedSpaces;
		}
	}

	public void OnClick_CloseCreateAccountPrompt()
	{
		SbBehaviour.Disable(CreateAccountPromptDialog);
		var loginConfig = SbConfigManager.GetLoginConfig();
		loginConfig.ClosedCreateAccountPrompt = true;
		SbConfigManager.Save();
	}

	public void OnClick_RememberPassword()
	{
		var enabled = SbConfigManager.ToggleRememberPassword();
		UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, enabled);
	}

	public void OnClick_Login()
	{
		// Login starts only when TryShowEula returns false; if the EULA was shown instead, the
		// user has to click again.
		var eulaShown = UiManager.TryShowEula();
		if (!eulaShown)
		{
			SbManager<ClientManager>.Instance.Login(AccountText, PasswordText);
		}
	}

	public void OnClick_NewAccount()
	{
		PanelManager.ShowPanel<NewAccountPanel>();
		// Opening the new-account panel also dismisses the prompt, and that dismissal is saved
		// through the config manager.
		OnClick_CloseCreateAccountPrompt();
	}

	public void OnClick_ForgotPassword()
	{
		PanelManager.ShowPanel<ResetPasswordPanel>();
	}

	/// <summary>
	/// Waits for the end of each frame and skips the query while the object is inactive, before
	/// nextQueryTime, while the app is paused or while a manager is missing. For example, a success
	/// at Time.time 100 sets the next query to 160.
	/// </summary>
	IEnumerator LoadMotdFile()
	{
		var nextQueryTime = 0f;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			if (!gameObject.activeSelf)
			{
				continue;
			}
			if (Time.time < nextQueryTime)
			{
				continue;
			}
			var clientManager = SbManager<ClientManager>.Instance;
			if (clientManager == null || clientManager.IsAppPaused)
			{
				continue;
			}
			var config = SbManager<SbConfigManager>.Instance;
			if (config == null)
			{
				continue;
			}
			// The configured URL is lowercased before the request is made.
			var url = config.MotdUrl.ToLower();
			var request = new WWW(url);
			yield return request;
			if (!string.IsNullOrEmpty(request.error))
			{
				Debug.LogError("Failed to load MOTD: " + request.error);
				SetMotd("Error loading the Message of the Day!\n\nCheck your network connection and re-load the game!");
				nextQueryTime = Time.time + 5f;
			}
			else
			{
				SetMotd(request.text);
				nextQueryTime = Time.time + 60f;
			}
			// The request is disposed after each attempt, whether it failed or succeeded.
			request.Dispose();
		}
	}

	void SetMotd(string text)
	{
		// Unchanged text returns early, so a refresh that returns the same message keeps the
		// reader's scroll position.
		if (string.Equals(MotdText.text, text)) { return; }
		MotdScroll.verticalNormalizedPosition = 1;
		MotdText.text = text;
	}
}
