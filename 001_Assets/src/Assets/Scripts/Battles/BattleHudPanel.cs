/*
 * Drives the battle HUD each frame. In battle mode, with a battle present, it fills the player,
 * mail and battle-name texts, lays out the turn list and labels the camera mode. It shows the
 * action controls only when the active fighter belongs to this player, is not AI-controlled, can
 * act and the shot clock has not expired; otherwise it hides them. Grid markers are created once
 * per action, cached in an array indexed by the action's integer value, and mapped back to an
 * action by that index when clicked. Every fighter action request goes through DoAction, which
 * hides the controls until a later update shows them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;

/// <summary>
/// Provides all of the controls and data for the battle hud.
/// </summary>
public class BattleHudPanel : DirePanelBase
{
	#region Inspector Fields
	/// <summary>
	/// Text displaying the user's name.
	/// </summary>
	public TextMeshProUGUI MyPlayerName;

	/// <summary>
	/// Text displaying the user's nickname.
	/// </summary>
	public TextMeshProUGUI MyPlayerTitle;

	/// <summary>
	/// Text displaying the user's unread mail count.
	/// </summary>
	public TextMeshProUGUI NewMailCount;

	/// <summary>
	/// Text displaying the name of the battle we're spectating.
	/// </summary>
	public TextMeshProUGUI BattleNameTitle;
	
	/// <summary>
	/// Container of all controls.
	/// </summary>
	public GameObject ControlsContainer;
	
	/// <summary>
	/// Container of move grid controls.
	/// </summary>
	public GameObject MovementGrid;
	
	/// <summary>
	/// Container of weapon buttons.
	/// </summary>
	public GameObject Weapon1;
	
	/// <summary>
	/// Container of weapon buttons.
	/// </summary>
	public GameObject Weapon2;
	
	/// <summary>
	/// Container if rest and guard buttons.
	/// </summary>
	public GameObject RestButton;
	
	/// <summary>
	/// The weapon 1 button title.
	/// </summary>
	public TextMeshProUGUI Weapon1Name;
	
	/// <summary>
	/// The weapon 2 button title.
	/// </summary>
	public TextMeshProUGUI Weapon2Name;
	
	/// <summary>
	/// The weapon 1 button description.
	/// </summary>
	public TextMeshProUGUI Weapon1Speed;
	
	/// <summary>
	/// The weapon 2 button description.
	/// </summary>
	public TextMeshProUGUI Weapon2Speed;

	/// <summary>
	/// The weapon 1 button's hit chance.
	/// </summary>
	public TextMeshProUGUI Weapon1HitChance;

	/// <summary>
	/// The weapon 1 button's hit chance container to toggle visibility.
	/// </summary>
	public GameObject Weapon1HitChanceContainer;
	
	/// <summary>
	/// The weapon 2 button's hit chance.
	/// </summary>
	public TextMeshProUGUI Weapon2HitChance;

	/// <summary>
	/// The weapon 2 button's hit chance container to toggle visibility.
	/// </summary>
	public GameObject Weapon2HitChanceContainer;
	
	/// <summary>
	/// The weapon 1 button description.
	/// </summary>
	public TextMeshProUGUI Weapon1Damage;
	
	/// <summary>
	/// The weapon 2 button description.
	/// </summary>
	public TextMeshProUGUI Weapon2Damage;
	
	/// <summary>
	/// The weapon 1 button's point blank warning.
	/// </summary>
	public GameObject Weapon1PointBlankWarning;

	/// <summary>
	/// The weapon 1 button's point blank warning text.
	/// </summary>
	public TextMeshProUGUI Weapon1PointBlankText;

	/// <summary>
	/// The weapon 2 button's point blank warning.
	/// </summary>
	public GameObject Weapon2PointBlankWarning;

	/// <summary>
	/// The weapon 2 button's point blank warning text.
	/// </summary>
	public TextMeshProUGUI Weapon2PointBlankText;

	/// <summary>
	/// The weapon 1 button icon.
	/// </summary>
	public Image Weapon1Icon;
	
	/// <summary>
	/// The weapon 2 button icon.
	/// </summary>
	public Image Weapon2Icon;
	
	/// <summary>
	/// A reference to the rest dialog for showing or hiding.
	/// </summary>
	public GameObject RestDialog;

	/// <summary>
	/// Camera mode button icon.
	/// </summary>
	public Image CameraButtonIcon;

	/// <summary>
	/// Camera mode button text.
	/// </summary>
	public TextMeshProUGUI CameraButtonText;
	
	/// <summary>
	/// Prefab used for a movement step target grid.
	/// </summary>
	public GameObject MoveGridStepPrefab;

	/// <summary>
	/// Prefab used for a shadow step target grid.
	/// </summary>
	public GameObject MoveGridShadowStepPrefab;

	/// <summary>
	/// Prefab used for a blink target grids.
	/// </summary>
	public GameObject MoveGridBlinkPrefab;

	/// <summary>
	/// Prefab used for a dash target grid.
	/// </summary>
	public GameObject MoveGridDashPrefab;

	/// <summary>
	/// Prefab used for a taunt target grid.
	/// </summary>
	public GameObject MoveGridTauntPrefab;

	/// <summary>
	/// Color for the spectate mode button when enabled.
	/// </summary>
	public Color SpectateIconOnColor = Color.green;

	/// <summary>
	/// Color for the spectate mode button when disabled.
	/// </summary>
	public Color SpectateIconOffColor = Color.white;

	/// <summary>
	/// Text showing the HP rest heal percent of doing a rest.
	/// </summary>
	public TextMeshProUGUI Rest5Text;
	
	/// <summary>
	/// Text showing the HP rest heal percent of doing a rest.
	/// </summary>
	public TextMeshProUGUI Rest10Text;

	/// <summary>
	/// Text showing the armor regeneration percent of doing a guard.
	/// </summary>
	public TextMeshProUGUI Guard5Text;

	/// <summary>
	/// Text showing the armor regeneration percent of doing a guard.
	/// </summary>
	public TextMeshProUGUI Guard10Text;

	/// <summary>
	/// Prefab of a battle HUD turn list item.
	/// </summary>
	public BattleHudTurnListItem TurnListItemPrefab;

	/// <summary>
	/// Container of visible battle HUD turn list item.
	/// </summary>
	public GameObject TurnListContainer;
	#endregion

	#region Fields
	/// <summary>
	/// Slot i holds the grid marker for the action whose integer value is i; GetBattleActionTarget
	/// fills it lazily and GetMoveAction relies on the index equalling the action value, so every
	/// action cast to int must stay below this length.
	/// </summary>
	private readonly GameObject[] _battleActionTargets = new GameObject [PitConstants.FighterActions.Length + 1];
	/// <summary>
	/// Pool of turn list items reused across frames; it only grows, and items past the number of
	/// shown fighters are disabled instead of destroyed.
	/// </summary>
	private readonly List<BattleHudTurnListItem> _turnListItems = new List<BattleHudTurnListItem>();
	/// <summary>
	/// Scratch list of the items bound during one UpdateTurnListItems call; it is cleared in that
	/// method's finally block, so it is empty between calls.
	/// </summary>
	private readonly List<BattleHudTurnListItem> _activeTurnListItems = new List<BattleHudTurnListItem>();
	#endregion

	internal override void OnEscapePressed()
	{
		DirePanelBase_Settings(false);
	}

	internal override void OnEnterPressed()
	{
		DirePanelBase_Chat(false);
	}

	protected override void OnPanelAwake()
	{
		// initialize texts to empty
		MyPlayerName.text = string.Empty;
		MyPlayerTitle.text = string.Empty;
		NewMailCount.text = string.Empty;
		BattleNameTitle.text = string.Empty;
			
		Weapon1Name.text = string.Empty;
		Weapon2Name.text = string.Empty;
		Weapon1Speed.text = string.Empty;
		Weapon2Speed.text = string.Empty;
		Weapon1HitChance.text = string.Empty;
		Weapon2HitChance.text = string.Empty;
		Weapon1Damage.text = string.Empty;
		Weapon2Damage.text = string.Empty;
		
		Guard5Text.text = "+" + 10 + " Shield";
		Guard10Text.text = "+" + 10 + " Shield";

		// Start with every action control hidden so nothing is clickable before the first update
		// has checked whose turn it is.
		HideFighterControls();
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
		// Controls come back only when OnPanelUpdate confirms it is this player's turn, so none
		// are left over from before the panel was hidden.
		HideFighterControls();
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		// While a load is pending, nothing is refreshed and the controls keep whatever state they
		// already had.
		if (UiManager.IsLoadPending)
		{
			return;
		}

		var client = ClientManager.Client;
		var myBattle = client.MyBattle;
		// Outside battle mode, or with no battle, only the outer container is disabled and the
		// update stops before any fighter control logic runs.
		if (UiManager.Mode != ClientGameMode.Battle || myBattle == null)
		{
			Disable(ControlsContainer);
			return;
		}

		var myPlayer = client.MyPlayer;

		MyPlayerName.text = myPlayer.Name;
		MyPlayerTitle.text = myPlayer.MyTitle;
		var newMailCount = myPlayer.ClientMailbox.NewMailCount;
		// A count of zero or less shows an empty label rather than "0".
		NewMailCount.text = newMailCount <= 0 ? string.Empty : newMailCount.ToString();
		BattleNameTitle.text = myBattle.Name;

		UpdateTurnListItems();

		Enable(ControlsContainer, false);

		// The button shows the current behavior: Snap uses the on color, Free the off color, and
		// Spectate plain white.
		switch (DireCameraManager.BattleModeBehavior)
		{
			case BattleModeCameraBehavior.Snap:
				CameraButtonText.text = "SNAP";
				CameraButtonText.color = SpectateIconOnColor;
				CameraButtonIcon.color = SpectateIconOnColor;
				break;
			case BattleModeCameraBehavior.Free:
				CameraButtonText.text = "FREE";
				CameraButtonText.color = SpectateIconOffColor;
				CameraButtonIcon.color = SpectateIconOffColor;
				break;
			case BattleModeCameraBehavior.Spectate:
				CameraButtonText.text = "SPECTATE";
				CameraButtonText.color = Color.white;
				CameraButtonIcon.color = Color.white;
				break;
		}

		var activeFighter = myBattle.ActiveFighter;
		// All of these must hold; if any fails, for example because the shot clock ran out, the
		// controls are hidden on this same frame.
		if (activeFighter != null && !activeFighter.GetIsAiControlled(false) &&
		    activeFighter.Player == myPlayer && activeFighter.CanTakeAction && !myBattle.IsActiveShotClockExpired)
		{
			ShowFighterControls(activeFighter, myBattle.MyTeamId);
		}
		else
		{
			HideFighterControls();
		}
	}
	private void UpdateTurnListItems()
	{
		try
		{
			var index = 0;
			var hasActiveAction = false;
			// Turn list slots are filled in the order the controllers are returned, skipping those
			// not shown in the turn list or without a fighter instance, so slot i belongs to the
			// i-th shown fighter.
			foreach (var controller in DireBattleManager.GetAllFighterControllers())
			{
				if (!controller.ShowTurnList)
				{
					continue;
				}

				var instance = controller.MyInstance;
				if (instance == null)
				{
					continue;
				}

				// The pool grows one item at a time until it has a slot for this index; new items
				// are parented without keeping world position.
				while (_turnListItems.Count <= index)
				{
					var createItem = Instantiate(TurnListItemPrefab);
					createItem.transform.SetParent(TurnListContainer.transform, false);
					_turnListItems.Add(createItem);
				}

				var item = _turnListItems[index];
				index++;
				item.Set(instance);
				_activeTurnListItems.Add(item);
				hasActiveAction |= item.IsSelected;
			}

			for (; index < _turnListItems.Count; index++)
			{
				_turnListItems[index].Disable();
			}

			// While any item is selected, the layout pass is skipped, so every item keeps its
			// current position.
			if (hasActiveAction)
			{
				return;
			}

			// Items are stacked by ascending ActionTime, each lerping to minus the summed heights
			// of the items before it. With heights 40, 30 and 50, the targets are 0, -40 and -70.
			var height = 0f;
			foreach (var item in _activeTurnListItems.OrderBy(o => o.ActionTime))
			{
				if (item.IsSelected)
				{
					var transform = item.gameObject.transform;
					if (transform.GetSiblingIndex() < transform.parent.childCount - 1)
					{
						transform.SetAsLastSibling();
					}
				}
				else
				{
					item.LerpToY(-height);
				}

				height += item.Height;
			}
		}
		finally
		{
			// The scratch list is emptied even if binding or layout throws, so the next frame
			// never sees stale items.
			_activeTurnListItems.Clear();
		}
	}

	internal override void TestKeyInputs()
	{
		var canvas = UiManager.Instance.MyCanvas;
		// Holding U hides the whole canvas and ignores every other key; the canvas turns back on
		// the first frame U is not held.
		if (Input.GetKey(KeyCode.U))
		{
			if (canvas.enabled)
			{
				canvas.enabled = false;
			}

			return;
		}

		if (!canvas.enabled)
		{
			canvas.enabled = true;
		}

		// The else-if chain handles at most one action per frame. Movement keys are relative to
		// the fighter's facing; Q and E turn instead of moving.
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Keypad8))
		{
			OnClick_Forward();
		}
		else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Keypad4))
		{
			OnClick_Left();
		}
		else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Keypad2))
		{
			OnClick_Backward();
		}
		else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Keypad6))
		{
			OnClick_Right();
		}
		else if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.Keypad7))
		{
			OnClick_TurnLeft();
		}
		else if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Keypad9))
		{
			OnClick_TurnRight();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			OnClick_Weapon1();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			OnClick_Weapon2();
		}
		else if (Input.GetKeyDown(KeyCode.G))
		{
			OnClick_Guard5();
			return;
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			DirePanelBase_Chat(false);
			return;
		}
	}

	/// <summary>
	/// Resets UI flags such as glows and target icons on every live controller, so markings from an
	/// earlier frame do not persist.
	/// </summary>
	private void ClearFighterControllerUiState()
	{
		foreach (var controller in DireBattleManager.GetAllFighterControllers())
		{
			if (controller != null)
			{
				controller.ClearUiStates();
			}
		}
	}

	/// <summary>
	/// Hides every action control, closes the rest dialog, turns off all grid markers and clears
	/// fighter markings.
	/// </summary>
	private void HideFighterControls()
	{
		Disable(MovementGrid);
		Disable(Weapon1);
		Disable(Weapon2);
		Disable(RestButton);
		HideRestDialog();
		DisableActionTargets();
		ClearFighterControllerUiState();
	}

	private void ShowFighterControls(FighterInstance fighter, int myTeamId)
	{
		// The heal percents are refreshed only while the rest dialog is open, so they track the
		// fighter's current state each frame.
		if (RestDialog.activeSelf)
		{
			Rest5Text.text = fighter.GetRestHealingPercent(FighterAction.Rest5) + "% Heal";
			Rest10Text.text = fighter.GetRestHealingPercent(FighterAction.Rest10) + "% Heal";
		}

		var activeFighterLoc = fighter.MyLoc;
		if (activeFighterLoc != null)
		{
			// Each available action enables its own cached marker at the action's node; any marker
			// still active but not in this set is turned off, so markers from a previous turn
			// disappear.
			var actions = BattleHelper.GetBattleActions(fighter).ToArray();
			var activeTargets = new HashSet<GameObject>();
			foreach (var action in actions)
			{
				activeTargets.Add(EnableActionTarget(action));
			}

			foreach (var target in _battleActionTargets)
			{
				if (target != null && target.activeSelf && !activeTargets.Contains(target))
				{
					target.SetActive(false);
				}
			}
		}
		else
		{
			// With no location, no marker can be placed, so all of them are turned off.
			DisableActionTargets();
		}

		// Markings are cleared before SetAttackUiState applies this frame's glows and icons.
		ClearFighterControllerUiState();

		Enable(MovementGrid, false);
		Enable(RestButton, false);

		var weapon1 = fighter.MainHand;
		var weapon2 = fighter.Offhand;

		// Each hand resolves its own target from the current facing and reports whether the attack
		// is a volley or point blank.
		var weapon1Target = BattleHelper.GetAttackTarget(fighter, weapon1, fighter.Facing, out var atkIsVolley1, out var atkIsPointBlank1);
		var weapon2Target = BattleHelper.GetAttackTarget(fighter, weapon2, fighter.Facing, out var atkIsVolley2, out var atkIsPointBlank2);
		SetAttackUiState(myTeamId, fighter, weapon1Target, atkIsVolley1, atkIsPointBlank1, weapon1, Weapon1, Weapon1Name, Weapon1Speed, Weapon1Damage, Weapon1HitChance, Weapon1HitChanceContainer, Weapon1Icon, Weapon1PointBlankWarning, Weapon1PointBlankText);
		SetAttackUiState(myTeamId, fighter, weapon2Target, atkIsVolley2, atkIsPointBlank2, weapon2, Weapon2, Weapon2Name, Weapon2Speed, Weapon2Damage, Weapon2HitChance, Weapon2HitChanceContainer, Weapon2Icon, Weapon2PointBlankWarning, Weapon2PointBlankText);
	}

	/// <summary>
	/// Called when the battle grid has a grid element selected.
	/// </summary>
	/// <param name="obj">The selected element object.</param>
	public void OnBattleGridSelected(GameObject obj)
	{
		// Clicks on anything that is not a cached action marker map to NULL and are ignored.
		var action = GetMoveAction(obj);
		if (action != FighterAction.NULL)
		{
			DoAction(action);
		}
	}

	private GameObject EnableActionTarget(BattleAction value)
	{
		var battleNode = value.Node;
		var target = GetBattleActionTarget(value.Action);

		Enable(target, false);
		// Grid coordinates are spaced 3 world units apart plus the map offsets, with node Y on the
		// world Z axis. Node (2, 5) with zero offsets lands at (6, DashGridY, 15).
		target.transform.position = new Vector3(battleNode.X * 3f + DireBattleManager.MapXOffset, DireBattleManager.DashGridY, battleNode.Y * 3f + DireBattleManager.MapZOffset);
		return target;
	}

	private FighterAction GetMoveAction(GameObject moveTarget)
	{
		if (moveTarget == null)
		{
			return FighterAction.NULL;
		}

		// Linear search over the cache; the matching slot index, cast back to FighterAction, is
		// the action.
		for (var i = 0; i < _battleActionTargets.Length; i++)
		{
			if (_battleActionTargets[i] == moveTarget)
			{
				return (FighterAction)i;
			}
		}

		return FighterAction.NULL;
	}

	private GameObject GetBattleActionTarget(FighterAction action)
	{
		// Markers are instantiated on first use and then reused, and they are put, with their
		// children, on the battle grid layer.
		var result = _battleActionTargets[(int)action]; 
		if (result != null)
		{
			return result;
		}

		var prefab = GetBattleActionGridPrefab(action);
		result = Instantiate(prefab);
		result.SetLayerAndChildLayers(UiManager.LAYER_ID_BattleGrid);
		_battleActionTargets[(int)action] = result;
		return result;
	}

	private GameObject GetBattleActionGridPrefab(FighterAction action)
	{
		// Checks run in order: dash or evade, then blink, shadow step and taunt; any other action
		// uses the plain step marker.
		if (action.IsDash() || action.IsEvade())
		{
			return MoveGridDashPrefab;
		}
		if (action.IsBlink())
		{
			return MoveGridBlinkPrefab;
		}
		if (action.IsShadowStep())
		{
			return MoveGridShadowStepPrefab;
		}
		if (action.IsTaunt())
		{
			return MoveGridTauntPrefab;
		}
		return MoveGridStepPrefab;
	}

	private void DisableActionTargets()
	{
		foreach (var target in _battleActionTargets)
		{
			if (target != null && target.activeSelf)
			{
				target.SetActive(false);
			}
		}
	}

	public void OnClick_CameraMode()
	{
		// Each click advances the cycle Spectate to Snap to Free and back to Spectate.
		switch (DireCameraManager.BattleModeBehavior)
		{
			case BattleModeCameraBehavior.Spectate:
				DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Snap;
				break;
			case BattleModeCameraBehavior.Snap:
				DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Free;
				break;
			case BattleModeCameraBehavior.Free:
				DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Spectate;
				break;
		}
	}
	
	public void HideRestDialog()
	{
		Disable(RestDialog);
	}

	public void OnClick_Rest()
	{
		// Opens the dialog; its heal percents are filled by ShowFighterControls on the next
		// update.
		Enable(RestDialog, false);
	}

	public void OnClick_Rest5()
	{
		DoAction(FighterAction.Rest5);
	}

	public void OnClick_Rest10()
	{
		DoAction(FighterAction.Rest10);
	}

	public void OnClick_Wait1()
	{
		DoAction(FighterAction.Wait1);
	}

	public void OnClick_Wait3()
	{
		DoAction(FighterAction.Wait3);
	}
	
	public void OnClick_Guard5()
	{
		DoAction(FighterAction.Guard5);
	}

	public void OnClick_Guard10()
	{
		DoAction(FighterAction.Guard10);
	}

	public void OnClick_Left()
	{
		var battle = ClientManager.Battle;
		if (battle == null)
		{
			return;
		}

		var activeFighter = battle.ActiveFighter;
		if (activeFighter == null || activeFighter.Facing == Direction.NULL)
		{
			return;
		}

		// Left is taken relative to facing, then turned into the matching move action; with no
		// facing, nothing is sent.
		DoAction(activeFighter.Facing.QuadLeft().GetMoveAction());
	}

	public void OnClick_Right()
	{
		var battle = ClientManager.Battle;
		if (battle == null)
		{
			return;
		}

		var activeFighter = battle.ActiveFighter;
		if (activeFighter == null || activeFighter.Facing == Direction.NULL)
		{
			return;
		}

		DoAction(activeFighter.Facing.QuadRight().GetMoveAction());
	}

	public void OnClick_Forward()
	{
		var battle = ClientManager.Battle;
		if (battle == null)
		{
			return;
		}

		var activeFighter = battle.ActiveFighter;
		if (activeFighter == null || activeFighter.Facing == Direction.NULL)
		{
			return;
		}

		DoAction(activeFighter.Facing.GetMoveAction());
	}

	public void OnClick_Backward()
	{
		var battle = ClientManager.Battle;
		if (battle == null)
		{
			return;
		}

		var activeFighter = battle.ActiveFighter;
		if (activeFighter == null || activeFighter.Facing == Direction.NULL)
		{
			return;
		}

		// Backward is the inverse of the current facing, converted to a move action.
		DoAction(activeFighter.Facing.Inverse().GetMoveAction());
	}

	public void OnClick_TurnLeft()
	{
		DoAction(FighterAction.TurnLeft);
	}

	public void OnClick_TurnRight()
	{
		DoAction(FighterAction.TurnRight);
	}

	public void OnClick_Weapon1()
	{
		DoAction(FighterAction.UseMainHand);
	}

	public void OnClick_Weapon2()
	{
		DoAction(FighterAction.UseOffhand);
	}

	private void DoAction(FighterAction action)
	{
		var client = ClientManager.Client;
		var myBattle = client.MyBattle;
		if (myBattle == null)
		{
			return;
		}

		// The action is sent for the battle's active fighter; this method does not check that the
		// fighter belongs to this player.
		client.DoBattleAction(myBattle.ActiveFighter, action);

		// Controls are hidden right after sending, so the same action cannot be sent twice before
		// the next update decides whether to show them again.
		HideFighterControls();
	}

	internal override void OnSbButtonClick(PointerEventData eventData, GameObject buttonObj)
	{
		// A right or middle click triggers the weapon's alternate use; any other button triggers
		// its normal use.
		var isRight = eventData.button == PointerEventData.InputButton.Right ||
		              eventData.button == PointerEventData.InputButton.Middle;
		if (buttonObj == Weapon1)
		{
			DoAction(isRight ? FighterAction.UseMainHand_Alt : FighterAction.UseMainHand);
		}
		else if (buttonObj == Weapon2)
		{
			DoAction(isRight ? FighterAction.UseOffhand_Alt : FighterAction.UseOffhand);
		}
	}

	internal override void OnSbButtonLongPress(PointerEventData eventData, GameObject buttonObj)
	{
		// A long press always triggers the alternate use of the pressed weapon.
		if (buttonObj == Weapon1)
		{
			DoAction(FighterAction.UseMainHand_Alt);
		}
		else if (buttonObj == Weapon2)
		{
			DoAction(FighterAction.UseOffhand_Alt);
		}
	}

	private static void SetAttackUiState(int myTeamId, FighterInstance fighter, FighterInstance atkTarget,
		bool atkIsVolley, bool atkIsPointBlank, WeaponItem weapon, GameObject container, TextMeshProUGUI titleLabel,
		TextMeshProUGUI speedLabel, TextMeshProUGUI damageLabel, TextMeshProUGUI hitChanceLabel,
		GameObject hitChanceContainer, Image iconImage, GameObject pointBlankWarning,
		TextMeshProUGUI pointBlankWarningText)
	{
		// An empty hand hides its whole button, and no target is marked for it.
		if (weapon == null)
		{
			Disable(container);
			return;
		}

		Enable(container, false);
		titleLabel.text = weapon.Name;

		var icon = DireSpriteManager.Get(weapon);
		// The sprite is assigned only when it changed.
		if (iconImage.sprite != icon)
		{
			iconImage.sprite = icon;
		}

		speedLabel.text = weapon.AttackSpeed.ToString();
		// Healing weapons show their maximum healing; all others show maximum damage.
		damageLabel.text = weapon.CanHeal ? weapon.MaxHealing + " heal" : weapon.MaxDamage + " dmg";
		hitChanceLabel.text = string.Empty;
		Disable(hitChanceContainer);
		// Volley takes precedence over point blank, so only one penalty is shown, taken from the
		// fighter's matching penalty value.
		if (atkIsVolley)
		{
			Enable(pointBlankWarning, false);
			pointBlankWarningText.text = "-" + fighter.VolleyPenalty + " Volley Penalty";
		}
		else if (atkIsPointBlank)
		{
			Enable(pointBlankWarning, false);
			pointBlankWarningText.text = "-" + fighter.PointBlankPenalty + " Point Blank Penalty";
		}
		else
		{
			Disable(pointBlankWarning);
		}

		// With no direct target, the fighter a combat dash would reach is used instead, which may
		// also be null.
		atkTarget ??= GetCombatDashTarget(fighter, weapon);

		var controller = DireBattleManager.Get(atkTarget);
		// No controller means no glow or icon is applied for this weapon.
		if (controller == null)
		{
			return;
		}

		// A same-team target glows green and an enemy glows red; the weapon icon's color follows
		// from that in SetTargetWithWeaponIcon.
		if (atkTarget.TeamId == myTeamId)
		{
			controller.GlowGreen = true;
			SetTargetWithWeaponIcon(controller, weapon, true);
		}
		else
		{
			controller.GlowRed = true;
			SetTargetWithWeaponIcon(controller, weapon, false);
		}
	}

	private static void SetTargetWithWeaponIcon(FighterController controller, WeaponItem weapon, bool isFriend)
	{
		var ui = UiManager.Instance;
		var sprite = DireSpriteManager.Get(weapon);
		Color32 color;
		// Enemies always get the attack color. Friends get the heal color for a healing weapon,
		// the buff color for a hasting one, and otherwise the attack color.
		if (!isFriend)
		{
			color = ui.TargetFighterIconAttack;
		}
		else if (weapon.CanHeal)
		{
			color = ui.TargetFighterIconHeal;
		}
		else if (weapon.CanHaste)
		{
			color = ui.TargetFighterIconBuff;
		}
		else
		{
			color = ui.TargetFighterIconAttack;
		}

		// The first weapon to mark a controller with an empty first slot fills slot 1; later ones
		// write slot 2. Main hand runs before offhand, so a target of both hands shows the main
		// hand first.
		if (controller.TargetWithWeapon1Sprite == null)
		{
			controller.TargetWithWeapon1Sprite = sprite;
			controller.TargetWithWeapon1Color = color;
		}
		else
		{
			controller.TargetWithWeapon2Sprite = sprite;
			controller.TargetWithWeapon2Color = color;
		}
	}
	
	private static FighterInstance GetCombatDashTarget(FighterInstance attacker, WeaponItem weapon)
	{
		if (weapon == null)
		{
			return null;
		}

		// Each hand is checked against its own combat dash permission.
		if (weapon == attacker.MainHand && !attacker.CanCombatDashMain)
		{
			return null;
		}

		if (weapon == attacker.Offhand && !attacker.CanCombatDashOffhand)
		{
			return null;
		}

		// A dash needs active combat, a location and a facing.
		if (!attacker.IsCombatActive || attacker.MyLoc == null || attacker.Facing == Direction.NULL)
		{
			return null;
		}

		// The impact along the facing must hold a fighter, or there is no dash target.
		var dashDistance = BattleHelper.GetDistanceToImpact(attacker.MyLoc, attacker.Facing, out var dashImpactLoc);
		if (dashImpactLoc?.Fighter == null)
		{
			return null;
		}

		// The target counts only within MaxDashSteps + 1. With MaxDashSteps 2, a distance of 3
		// returns the fighter and 4 returns null.
		return dashDistance <= attacker.MaxDashSteps + 1 ? dashImpactLoc.Fighter : null;
	}
}
