/*
 * Drives the dungeon heads-up display: the local player's name, title and new-mail count, a
 * progress bar for the selected squad's current action, and button lists of the player's own
 * squads and of the allied and enemy squads at the selected squad's node. OnPanelUpdate runs the
 * refresh only in dungeon mode with no load pending. It rebuilds the lists only while a selected
 * squad sits on a node, and hides them otherwise. Buttons are pooled: created on demand, reused by
 * index on each rebuild, and disabled rather than destroyed when not needed. Keyboard shortcuts
 * pick squads by their position in the last built own-squad list, and move or cancel through
 * DireDungeonManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;
using NFloat = NUtility.Shared.NFloat;

[RequireComponent(typeof(Canvas))]
public class DungeonHudPanel : DirePanelBase
{
	#region Assigned Variables
	//-----------------------------------------------------------------------

	[Header("Screen Objects")]
	public TextMeshProUGUI MyPlayerName;
	public TextMeshProUGUI MyPlayerTitle;
	public TextMeshProUGUI NewMailCount;
	public ScrollRect AllySquadsScroll;
	public ScrollRect EnemySquadsScroll;
	public GameObject MySquadsContainer;
	public GameObject AllySquadsContainer;
	public GameObject EnemySquadsContainer;
	public DungeonRelicListButton RelicButtonPrefab;
	public DungeonSquadListButton MyButtonPrefab;
	public DungeonSquadListButton AllyButtonPrefab;
	public DungeonSquadListButton EnemyButtonPrefab;
	public GameObject ActionBarContainer;
	public UiBar ActionBar;
	public TextMeshProUGUI ActionStatusText;

	//-----------------------------------------------------------------------
	#endregion

	#region Runtime Variables
	//-----------------------------------------------------------------------

	private DungeonRelicListButton _relicButton;
	/// <summary>
	/// Button pools grown by SetSquadButton and never shrunk; the entry at index i is reused for
	/// the i-th squad shown in that list on each rebuild.
	/// </summary>
	private readonly List<DungeonSquadListButton> _myButtons = new List<DungeonSquadListButton>();
	private readonly List<DungeonSquadListButton> _allyButtons = new List<DungeonSquadListButton>();
	private readonly List<DungeonSquadListButton> _enemyButtons = new List<DungeonSquadListButton>();
	/// <summary>
	/// The player's squads sorted by Id as of the last rebuild; TrySelectMySquad indexes into it,
	/// so number keys pick squads in Id order.
	/// </summary>
	private PitSquad[] _lastMySquads;

	//-----------------------------------------------------------------------
	#endregion

	//-----------------------------------------------------------------------
	#region Input & Key Events

	internal override void OnEscapePressed() => DirePanelBase_Settings(false);
	internal override void OnEnterPressed() => DirePanelBase_Chat(false);

	//-----------------------------------------------------------------------
	#endregion

	//-----------------------------------------------------------------------
	#region Engine Events

	protected override void OnPanelAwake()
	{
		MyPlayerName.text = string.Empty;
		MyPlayerTitle.text = string.Empty;
		NewMailCount.text = string.Empty;
		ActionStatusText.text = string.Empty;

		// Setup Relic stuff
		_relicButton = Instantiate(RelicButtonPrefab);
		// The single relic button is created here, before any ally button exists, so it sits first
		// among the ally container's children; SetParent with false keeps the prefab's local
		// layout.
		_relicButton.transform.SetParent(AllySquadsContainer.transform, false);
	}
	protected override void OnPanelStart() { }
	protected override void OnPanelDestroy() { }
	protected override void OnPanelShow()
	{
		// Hides every pooled button so lists from the previous showing don't flash before the next
		// update rebuilds them.
		ClearLists();
		ActionBarContainer.Disable();
	}
	protected override void OnPanelHide()
	{
		// Until the next rebuild, number-key selection finds no array and does nothing.
		_lastMySquads = null;
	}
	protected override void OnPanelUpdate()
	{
		// Data for the HUD is only read in dungeon mode and after loading finishes; otherwise the
		// previous frame's values stay on screen.
		if (UiManager.Mode != ClientGameMode.Dungeon)
			return;

		if (UiManager.IsLoadPending)
			return;

		var client = ClientManager.Client;
		var myPlayer = client.MyPlayer;

		// Set player stats
		MyPlayerName.text = myPlayer.Name;
		MyPlayerTitle.text = myPlayer.MyTitle;
		{
			var newMailCount = myPlayer.ClientMailbox.NewMailCount;

			// Zero or negative counts show an empty label rather than "0".
			NewMailCount.text = newMailCount <= 0
				? string.Empty
				: newMailCount.ToString();
		}

		var selectedSquad = DireDungeonManager.SelectedSquad;
		// The lists are built from the selected squad's node, so without a selected squad on a
		// node nothing is listed.
		if (selectedSquad != null && selectedSquad.Node != null)
		{
			UpdateActionBarControl(selectedSquad);
			UpdateSquadLists(myPlayer, selectedSquad);
		}
		else
		{
			ClearLists();
		}
		
		// Check if we should show the new player guide
		var loginConfig = Brarator.Unity.SbConfigManager.GetLoginConfig();
		// The flag is set and saved before the guide is shown, so this per-frame check shows it
		// only once per saved login config.
		if (!loginConfig.ViewedNewPlayerGuide)
		{
			loginConfig.ViewedNewPlayerGuide = true;
			Brarator.Unity.SbConfigManager.Save();

			PanelManager.ShowPanel<NewPlayerGuidePanel>();
		}
	}
	/// <summary>
	/// The bar shows when the action is timed or the squad has a follow or move target. A timed
	/// action fills it to PercentComplete × 100 (0.35 gives 35). Otherwise it is shown full at 100.
	/// When both targets are set, the move target's grid text wins over the follow target's name.
	/// </summary>
	private void UpdateActionBarControl(PitSquad selectedSquad)
	{
					var state = selectedSquad.State;
					var action = state.Action;
					var follow = state.FollowTarget;
					var move = state.MoveTarget;

					if (action.UseStatusTime() || follow != null || move != null)
					{
						ActionBarContainer.Enable(false);

						if (action.UseStatusTime())
						{
							var percentComplete = state.ActionTime.PercentComplete;
							ActionBar.Percent = percentComplete *100f;
						}
						else
						{
							ActionBar.Percent = 100f;
						}

						if (move != null)
						{
							ActionStatusText.text =  state.StatusText + " -> " + move.GridDisplayText;
						}
						else if (follow != null)
						{
							ActionStatusText.text =  state.StatusText + " -> " + follow.Name;
						}
						else
						{
							ActionStatusText.text = state.StatusText;
						}
					}
					else
					{
						ActionBarContainer.Disable();
					}
		
		
	}
	#endregion

	//-----------------------------------------------------------------------
	#region Button Manipulation

	private void ClearLists(int myButtonIndex = 0, int allyButtonIndex = 0, int enemyButtonIndex = 0)
	{
		// Each loop starts at the given index, so passing the number of buttons just filled
		// disables only the surplus; the default of 0 hides all of them.
		for (; myButtonIndex < _myButtons.Count; myButtonIndex++)
			_myButtons[myButtonIndex].Disable();
		
		for (; allyButtonIndex < _allyButtons.Count; allyButtonIndex++)
			_allyButtons[allyButtonIndex].Disable();
		
		for (; enemyButtonIndex < _enemyButtons.Count; enemyButtonIndex++)
			_enemyButtons[enemyButtonIndex].Disable();
	}
	/// <summary>
	/// Lists are built in a fixed order: relic, own squads by Id, then other squads at the node,
	/// non-fighting before fighting, each split into ally or enemy by IsFriend. Each counter is the
	/// next free pool slot. With 3 own squads and a pool of 5, ClearLists(3, …) disables indices 3
	/// and 4.
	/// </summary>
	private void UpdateSquadLists(PitPlayer myPlayer, PitSquad selectedSquad)
	{
		var node = selectedSquad.Node;
		
		var myIdx = 0;
		var allyIdx = 0;
		var enemyIdx = 0;
		
		// Setup our relic
		if (node.Relic != null)
		{
			_relicButton.gameObject.Enable(false);
			// Clicking the relic entry opens it in the inspector.
			_relicButton.Set(node.Relic, UiManager.Inspect);
		}
		else
		{
			_relicButton.gameObject.Disable();
		}
		
		// Setup our squads
		_lastMySquads = myPlayer.MySquads.OrderBy(o => o.Id).ToArray();
		
		// Own squads use OnMySquadSelected, so the first click selects a squad and a second click
		// on the selected one inspects it.
		foreach (var squad in _lastMySquads)
		{
			SetSquadButton(_myButtons, myIdx, MyButtonPrefab, MySquadsContainer, myPlayer, squad, selectedSquad, OnMySquadSelected);
			myIdx++;
		}
		
		// Setup the squads that aren't fighting first
		foreach (var squad in node.Squads.Values)
		{
			// The player's own squads are already in the own list, so they are skipped here and
			// again in the fighting pass.
			if (squad.Player == myPlayer) 
				continue;
			// Fighting squads are deferred to the second pass so they appear after idle ones in
			// both the ally and enemy lists.
			if (squad.State.IsFighting)
				continue;
			
			if (squad.IsFriend(myPlayer))
			{
				SetSquadButton(_allyButtons, allyIdx, AllyButtonPrefab, AllySquadsContainer, myPlayer, squad, selectedSquad, UiManager.Inspect);
				allyIdx++;
			}
			else
			{
				SetSquadButton(_enemyButtons, enemyIdx, EnemyButtonPrefab, EnemySquadsContainer, myPlayer, squad, selectedSquad, UiManager.Inspect);
				enemyIdx++;
			}
		}

		// Then the squads that are fighting
		foreach (var squad in node.Squads.Values)
		{
			// Same filtering and ally/enemy split as the first pass; the counters continue from
			// it, so fighting squads fill the following slots.
			if (squad.Player == myPlayer) 
				continue;
			if (!squad.State.IsFighting)
				continue;
			
			if (squad.IsFriend(myPlayer))
			{
				SetSquadButton(_allyButtons, allyIdx, AllyButtonPrefab, AllySquadsContainer, myPlayer, squad, selectedSquad, UiManager.Inspect);
				allyIdx++;
			}
			else
			{
				SetSquadButton(_enemyButtons, enemyIdx, EnemyButtonPrefab, EnemySquadsContainer, myPlayer, squad, selectedSquad, UiManager.Inspect);
				enemyIdx++;
			}
		}
		
		// Clear the rest
		ClearLists(myIdx, allyIdx, enemyIdx);
	}

	//-----------------------------------------------------------------------
	#endregion

	//-----------------------------------------------------------------------
	#region Magic & Testing

	internal override void TestKeyInputs()
	{
		var canvas = UiManager.Instance.MyCanvas;

		// Holding U hides the whole UI canvas, and the other shortcuts are ignored while it is
		// held; releasing it re-enables the canvas.
		if (Input.GetKey(KeyCode.U))
		{
			// Hide the UI while the key is held
			if (canvas.enabled)
				canvas.enabled = false;
		}
		else
		{
			// Enable the UI manager if it gets disabled
			if (!canvas.enabled)
				canvas.enabled = true;

			// Selecting and moving squads straight from the keyboard
			if (Input.GetKeyDown(KeyCode.Alpha1))
				TrySelectMySquad(0);
			else if (Input.GetKeyDown(KeyCode.Alpha2))
				TrySelectMySquad(1);
			else if (Input.GetKeyDown(KeyCode.Alpha3))
				TrySelectMySquad(2);
			else if (Input.GetKeyDown(KeyCode.Alpha4))
				TrySelectMySquad(3);
			else if (Input.GetKeyDown(KeyCode.Alpha5))
				TrySelectMySquad(4);
			else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Keypad8))
				OnClick_North();
			else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Keypad4))
				OnClick_West();
			else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Keypad2))
				OnClick_South();
			else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Keypad6))
				OnClick_East();
			else if (Input.GetKeyDown(KeyCode.Space))
				DirePanelBase_Chat(false);
			else if (Input.GetKeyDown(KeyCode.Backspace))
				DireDungeonManager.DoSquadCancelActions(DireDungeonManager.SelectedSquad);
		}
	}
	/// <summary>
	/// Alpha1 maps to index 0. Indexes past the end of the last built list, or a null list after
	/// hide, are ignored.
	/// </summary>
	private void TrySelectMySquad(int index)
	{
		if (_lastMySquads == null || _lastMySquads.Length <= index)
			return;

		var squad = _lastMySquads[index];

		DireDungeonManager.TrySelectSquad(squad, false);
	}

	//-----------------------------------------------------------------------
	#endregion

	//-----------------------------------------------------------------------
	#region View Control: Camera, Squad Selection, Squad Actions

	// Stop zooming the camera
	public void OnPressRelease_Zoom() => DireCameraManager.DungeonStopZoom();

	// Zoom the camera in
	public void OnPressDown_ZoomIn() => DireCameraManager.DungeonZoomIn();

	// Zoom the camera out
	public void OnPressDown_ZoomOut() => DireCameraManager.DungeonZoomOut();
	/// <summary>
	/// Zoom is stopped first so an active zoom does not carry on after the camera snaps back.
	/// </summary>
	public void OnClick_CenterView()
	{
		DireCameraManager.DungeonStopZoom();
		DireCameraManager.ForceDungeonSnapback();
	}
	public void OnClick_CancelAction()
	{
		var squad = DireDungeonManager.SelectedSquad;

		// Cancel the active action on the selected squad
		DireDungeonManager.DoSquadCancelActions(squad);
	}
	public void OnClick_North()
	{
		var squad = DireDungeonManager.SelectedSquad;

		DireDungeonManager.DoSquadMove(squad, Direction.N);
	}
	public void OnClick_South()
	{
		var squad = DireDungeonManager.SelectedSquad;

		DireDungeonManager.DoSquadMove(squad, Direction.S);
	}
	public void OnClick_East()
	{
		var squad = DireDungeonManager.SelectedSquad;

		DireDungeonManager.DoSquadMove(squad, Direction.E);
	}
	public void OnClick_West()
	{
		var squad = DireDungeonManager.SelectedSquad;

		DireDungeonManager.DoSquadMove(squad, Direction.W);
	}

	/// <summary>
	/// First click selects the squad; a click on the already selected squad opens it in the
	/// inspector instead.
	/// </summary>
	private static void OnMySquadSelected(PitSquad squad)
	{
		// Check if this squad is already selected
		if (DireDungeonManager.SelectedSquad == squad)
			UiManager.Inspect(squad);
		else
			DireDungeonManager.TrySelectSquad(squad, false);
	}

	//-----------------------------------------------------------------------
	#endregion

	//-----------------------------------------------------------------------
	#region Auxilliary Methods

	private static void SetSquadButton(
		List<DungeonSquadListButton> buttons,
		int index,
		DungeonSquadListButton prefab,
		GameObject container,
		PitPlayer myPlayer,
		PitSquad squad,
		PitSquad selectedSquad,
		Action<PitSquad> onSelectedCallback
	)
	{
		// Grows the pool until the index exists. Callers advance the index by one per call, so
		// this normally adds at most one button. New buttons are parented with their local layout
		// kept.
		while (index >= buttons.Count)
		{
			var obj = Instantiate(prefab);

			buttons.Add(obj);
			obj.transform.SetParent(container.transform, false);
		}

		// The button is filled again on every call, so reused buttons pick up the squad's current
		// state each frame.
		buttons[index].Set(myPlayer, squad, selectedSquad, onSelectedCallback);
	}

	//-----------------------------------------------------------------------
	#endregion
}
