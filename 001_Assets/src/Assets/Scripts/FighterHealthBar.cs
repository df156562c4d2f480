/*
 * Fills and places a screen-space health bar over a fighter. TrySet fills the name, class line and
 * bar percentage from the controller's instance, then positions the bar above the controller's Top
 * object. It shows each target icon only while its sprite is set, and finally enables itself.
 * Awake leaves the bar blank until then.
 */
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FighterHealthBar : SbBehaviour
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Class;
	public UiBar HealthBar;
	public Image TargetIcon1;
	public Image TargetIcon2;
	public float VertPadding = 0.3f;

	private RectTransform _myRt;

	private void Awake()
	{
		_myRt = transform as RectTransform;
		Title.text = string.Empty;
		Class.text = string.Empty;
		SbBehaviour.Disable(TargetIcon1.gameObject);
		SbBehaviour.Disable(TargetIcon2.gameObject);
	}

	public bool TrySet(FighterController controller)
	{
		// With no instance, nothing is changed and the bar is not enabled.
		if (!TryPopulate(controller))
		{
			return false;
		}

		if (!TryPosition(controller))
		{
			return false;
		}

		if (controller.TargetWithWeapon1Sprite != null)
		{
			SbBehaviour.Enable(TargetIcon1.gameObject, false);
			TargetIcon1.sprite = controller.TargetWithWeapon1Sprite;
			TargetIcon1.color = controller.TargetWithWeapon1Color;
		}
		else
		{
			SbBehaviour.Disable(TargetIcon1.gameObject);
		}

		if (controller.TargetWithWeapon2Sprite != null)
		{
			SbBehaviour.Enable(TargetIcon2.gameObject, false);
			TargetIcon2.sprite = controller.TargetWithWeapon2Sprite;
			TargetIcon2.color = controller.TargetWithWeapon2Color;
		}
		else
		{
			SbBehaviour.Disable(TargetIcon2.gameObject);
		}

		Enable();
		return true;
	}

	private bool TryPosition(FighterController controller)
	{
		// VertPadding is in world units, added above Top before projection. Unlike
		// FighterFloatingText there is no off-screen check, so this step always succeeds.
		var v = controller.Top.transform.position;
		v.y += VertPadding;
		var camPos = Camera.main.WorldToScreenPoint(v);
		camPos.z = 0;
		_myRt.position = camPos;
		return true;
	}

	private bool TryPopulate(FighterController controller)
	{
		var instance = controller.MyInstance;
		if (instance == null)
		{
			return false;
		}
		var pct = controller.DisplayedHealthPercent;
		HealthBar.Percent = pct;
		Title.text = instance.Name;
		Title.color = UiManager.GetBattleColor(instance);
		// The player name appears in angle brackets, followed by a space and the type name for the
		// instance's race.
		Class.text = "<" + instance.Player.Name + "> " + instance.Type.GetName(instance.Race);
		return true;
	}
}
