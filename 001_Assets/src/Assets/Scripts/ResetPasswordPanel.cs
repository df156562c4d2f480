/*
 * A one-field form that sends a password reset request for the typed email. Tab always refocuses
 * that field, whichever input is active.
 */
using Brarator.Unity;

[UnityEngine.AddComponentMenu("")]
public class ResetPasswordPanel : DirePanelBase
{
	public SbTextInput Email;
	
	internal override void OnTabPressed(SbTextInput activeInput)
	{
		Email.ActivateInput();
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
		
	}

	protected override void OnPanelHide()
	{	
		
	}

	protected override void OnPanelUpdate()
	{
		
	}

	public void OnClick_Submit()
	{
		ClientManager.Instance.PasswordReset(Email.Text);
	}
}
