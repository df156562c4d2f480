/*
 * Previews a fighter portrait texture with its silver cost and, on accept, sends it JPEG-encoded
 * to the client for that fighter. The panel owns the texture handed to Set and destroys it in
 * Cleanup, which runs when a new texture is set, on hide and on destroy.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class PortraitBuilderPanel : DirePanelBase
{
	public const int JPEG_QUALITY = 75;

	public TMPro.TextMeshProUGUI CostText;
	public RawImage PortraitImage;

	private PitFighter _fighter;
	
	private Texture2D _texture;

	public void Set(PitFighter fighter, Texture2D texture)
	{
		Cleanup();

		_fighter = fighter;
		_texture = texture;

		PortraitImage.texture = texture;
		CostText.text = string.Format("Costs {0} Silvers", SilverCost.SET_PORTRAIT.ToString("#,0"));
	}

	private void Cleanup()
	{
		_fighter = null;

		if (_texture != null)
		{
			GameObject.Destroy(_texture);
		}
		if (PortraitImage.texture != null)
		{
			GameObject.Destroy(PortraitImage.texture);
		}

		PortraitImage.texture = null;
		_texture = null;
	}

	#region Panel Stuff

	protected override void OnPanelAwake()
	{
		Cleanup();
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
		Cleanup();
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
		Cleanup();
	}

	protected override void OnPanelUpdate()
	{
	}

	#endregion

	public void OnClick_Accept()
	{
		if (_texture != null && _fighter != null)
		{
			// Quality 75 on Unity's 0 to 100 scale. With no texture or no fighter, the method only
			// hides the panel.
			byte[] rgb = _texture.EncodeToJPG(JPEG_QUALITY);
			ClientManager.Client.DoFighterSetPortrait(_fighter, rgb);
		}
		Hide();
	}
}
