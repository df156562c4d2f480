using Brarator.Unity;
using System.Collections;
using ThePit.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EulaPanel : DirePanelBase
{
	public ScrollRect EulaScroll;
	public TextMeshProUGUI EulaText;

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
		SetEula("Loading the End User License Agreement...\n\nCheck your network connection if this fails!");
		StartCoroutine(LoadEulaFile());
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
	}

	public void OnClick_Accept()
	{
		// UiManager.TryShowEula stops asking once this version was accepted
		var config = SbConfigManager.GetConfig();
		config.LastEulaVersion = PitConstants.SERVER_NETWORK_VERSION;
		SbConfigManager.Save();
		Hide();
	}

	public void OnClick_Decline()
	{
		Hide();
	}

	IEnumerator LoadEulaFile()
	{
		var url = SbManager<SbConfigManager>.Instance.EulaUrl.ToLower();
		var request = new WWW(url);
		yield return request;
		if (!string.IsNullOrEmpty(request.error))
		{
			Debug.LogError("Failed to load EULA: " + request.error);
			SetEula("Error loading the End User License Agreement!\n\nCheck your network connection and re-load the game!");
		}
		else
		{
			SetEula(request.text);
		}
		request.Dispose();
	}

	void SetEula(string text)
	{
		EulaScroll.verticalNormalizedPosition = 1;
		EulaText.text = text;
	}
}
