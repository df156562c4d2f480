/*
 * Collects an account name, two password entries and an email address for a new account. Tab
 * cycles through those fields in that order and then back to the name. Each update filters the
 * name through RegexHelper.StripToAlphaNumeric.
 */
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;

public class NewAccountPanel : DirePanelBase
{
	public SbTextInput SbAccountName;
	public SbTextInput SbPassword1;
	public SbTextInput SbPassword2;
	public SbTextInput SbEmail;

	internal override void OnTabPressed(SbTextInput activeInput)
	{
		if (activeInput == SbAccountName)
		{
			SbPassword1.ActivateInput();
		}
		else if (activeInput == SbPassword1)
		{
			SbPassword2.ActivateInput();
		}
		else if (activeInput == SbPassword2)
		{
			SbEmail.ActivateInput();
		}
		else
		{
			SbAccountName.ActivateInput();
		}
	}

	protected override void OnPanelAwake()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
		// The EULA is attempted every time this panel is shown.
		UiManager.TryShowEula();
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		// account name validation
		var account = SbAccountName.Text;
		var accountRemovedSpaces = RegexHelper.StripToAlphaNumeric(account, false, false);
		if (!string.Equals(account, accountRemovedSpaces))
		{
			SbAccountName.Text = accountRemovedSpaces;
		}
	}

	/// <summary>
	/// All four texts go to the client manager as typed; this panel does not compare the two
	/// password entries.
	/// </summary>
	public void OnClick_Submit()
	{
		var clientManager = SbManager<ClientManager>.Instance;
		clientManager.NewAccount(SbAccountName.Text, SbPassword1.Text, SbPassword2.Text, SbEmail.Text);
	}
}
