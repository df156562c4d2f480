/*
 * Shows one fighter's row in the battle turn list. Set binds a FighterInstance and eases the shown
 * action time toward its ActionTime, and LerpToY eases the row toward a target height; each
 * advances one step per call. Hovering marks the row selected and passes its fighter to
 * DireBattleManager for health bars and camera focus. Leaving clears both, and clicking opens
 * FighterListPanel and inspects the fighter. Reset runs on Start and on OnDisable, and it first
 * undoes any hover.
 */
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Battles;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleHudTurnListItem : SbBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public TextMeshProUGUI Name;
	public TextMeshProUGUI TurnCount;
	public GameObject SelectedGraphic;
	public Color OffColor;

	private RectTransform _xform;
	private float _displayActionTime;
	private FighterInstance _fighter;

	public float Height => _xform.rect.height;
	public int ActionTime { get; private set; }
	public bool IsSelected { get; private set; }

	private void Awake()
	{
		_xform = GetComponent<RectTransform>();
	}

	private void Start()
	{
		Reset();
	}

	private void OnDisable()
	{
		Reset();
	}

	private void Reset()
	{
		if (IsSelected)
		{
			// A row disabled while hovered gets no pointer exit, so the hover effects are undone
			// here; OnPointerExit ignores its argument, so null is fine.
			OnPointerExit(null);
		}

		IsSelected = false;
		Disable(SelectedGraphic);
		_displayActionTime = 0f;
		ActionTime = 0;
		_fighter = null;
	}

	public void Set(FighterInstance fighter)
	{
		Enable();
		_fighter = fighter;
		SetEnabled(SelectedGraphic, IsSelected);
		SetTargetActionTime(fighter.ActionTime);
		Name.text = fighter.Name;
		Name.color = UiManager.GetBattleColor(fighter);
	}

	private void SetTargetActionTime(int actionTime)
	{
		ActionTime = actionTime;

		var diff = _displayActionTime - actionTime;
		// Snaps when the values are within 0.1 or more than 100 apart; otherwise it moves a
		// fraction deltaTime*5 of the gap, e.g. shown 10, target 12, deltaTime 0.016 gives 10.16.
		if (Mathf.Abs(diff) < 0.1f || diff > 100f || diff < -100f)
		{
			_displayActionTime = actionTime;
		}
		else
		{
			_displayActionTime = Mathf.Lerp(_displayActionTime, actionTime, Time.deltaTime * 5f);
		}
		TurnCount.text = _displayActionTime.IsNearZero() ? string.Empty : _displayActionTime.ToString("0.0");
	}

	public void LerpToY(float targetY)
	{
		if (!targetY.NearEquals(transform.localPosition.y))
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0f, targetY, 0f), Time.deltaTime * 3f);
		}
	}

	public void OnPointerClick(PointerEventData e)
	{
		// Clears the hover effects before the panel opens.
		OnPointerExit(e);

		var battle = ClientManager.Battle;
		if (battle == null)
		{
			return;
		}

		var panel = PanelManager.ShowPanel<FighterListPanel>();
		panel.SetBattle(battle);
		if (_fighter != null)
		{
			UiManager.Inspect(_fighter.MyFighter);
		}
	}

	public void OnPointerEnter(PointerEventData e)
	{
		IsSelected = true;

		if (_fighter == null)
		{
			DireBattleManager.ShowAllHealthBars();
		}
		else
		{
			DireBattleManager.HideAllHealthBars(_fighter);
		}
		DireBattleManager.OverrideCameraFocus(_fighter);
	}

	public void OnPointerExit(PointerEventData e)
	{
		IsSelected = false;

		DireBattleManager.ShowAllHealthBars();
		DireBattleManager.OverrideCameraFocus(null);
	}
}
