/*
 * Places a screen-space battle label over a target and fades it, driven by a FloatingTextEvent.
 * TrySet first positions the label, either fixed at the target or rising above it over time, and
 * gives up if that point is off screen. It then fills the text, the font size and an optional
 * cooldown line, all with one alpha.
 */
using ThePit.Logic;
using ThePit.Logic.Battles;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FighterFloatingText : SbBehaviour
{
	public TextMeshProUGUI Text;
	public TextMeshProUGUI CooldownText;
	public Image HourglassIcon;
	public GameObject CooldownContainer;
	public float Speed = 0.25f;
	public float NormalFontSize;
	public float BigFontSize;

	private RectTransform _myRt;

	private void Awake()
	{
		_myRt = transform as RectTransform;
	}

	public bool TrySet(FloatingTextEvent e)
	{
		var elapsed = e.ElapsedTime;
		if (e.FixedPosition)
		{
			// A false return leaves the text and the enabled state untouched, so hiding the label
			// is left to the caller.
			if (!TryPositionFixed(e.Target))
			{
				return false;
			}
		}
		else
		{
			if (!TryPositionFloat(e.Target, elapsed))
			{
				return false;
			}
		}

		// Alpha stays 1 for the first 2 seconds, then falls by one per second: 2.5 s gives 0.5 and
		// 3 s gives 0.
		var alpha = elapsed <= 2 ? 1 : 3 - elapsed;

		if (e.ActionTime > 0)
		{
			SbBehaviour.Enable(CooldownContainer, false);
			CooldownText.text = "+" + e.ActionTime;
			CooldownText.alpha = alpha;
			HourglassIcon.color = new Color(1, 1, 1, alpha);
		}
		else
		{
			SbBehaviour.Disable(CooldownContainer);
		}

		SbBehaviour.Enable(gameObject, false);
		Text.color = e.TextColor;
		Text.text = e.Text;
		Text.fontSize = e.BigText ? BigFontSize : NormalFontSize;
		Text.alpha = alpha;
		return true;
	}

	private bool TryPositionFixed(GameObject target)
	{
		var pTarget = target.transform.position;
		var pCheck = Camera.main.WorldToViewportPoint(pTarget);
		// Rejects points behind the camera (z <= 0) or outside the open 0 to 1 viewport range. A
		// point exactly on an edge also counts as off screen.
		if (pCheck.z <= 0 || pCheck.x <= 0 || pCheck.y <= 0 || pCheck.x >= 1 || pCheck.y >= 1)
		{
			return false;
		}

		var v = Camera.main.WorldToScreenPoint(pTarget);
		v.z = 0;
		_myRt.position = v;
		return true;
	}

	private bool TryPositionFloat(GameObject target, float elapsedSeconds)
	{
		var pTarget = target.transform.position;
		// The anchor rises Speed world units per second, so at 0.25 it sits 0.5 above the target
		// after 2 s.
		pTarget.y += elapsedSeconds * Speed;
		var pCheck = Camera.main.WorldToViewportPoint(pTarget);
		if (pCheck.z <= 0 || pCheck.x <= 0 || pCheck.y <= 0 || pCheck.x >= 1 || pCheck.y >= 1)
		{
			return false;
		}

		var v = Camera.main.WorldToScreenPoint(pTarget);
		v.z = 0;
		_myRt.position = v;
		return true;
	}
}
