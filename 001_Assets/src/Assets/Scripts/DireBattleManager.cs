/*
 * Plays battle logic events back as paced visuals in a Unity scene. On awake it subscribes to each
 * fighter event type and, instead of acting at once, wraps the handler and its args into a FIFO
 * queue. Each update in battle mode runs at most one queued event, and only when every registered
 * FighterController reports CanExecuteEvents. The static handlers look up controllers in a
 * PitFighter-to-controller dictionary filled by SetFighterController. OnBattleBegin sets the
 * shared map offsets that PopulateBlockingObjects uses to place tiles, and Cleanup clears all
 * battle state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using UnityEngine;

public class DireBattleManager : SbManager<DireBattleManager> {
	
	/// <summary>
	/// Ascending heights that put characters, blocking edges and the move, dash and shadow-step
	/// grids at distinct Y levels; of these, this file uses only BlockingGridY.
	/// </summary>
	public static float CharactersY = 0.06f;
	public static float BlockingGridY = 0.07f;
	public static float MoveGridY = 0.08f;
	public static float DashGridY = 0.09f;
	public static float ShadowStepGridY = 0.1f;

	/// <summary>
	/// World units per grid tile; a tile's world coordinate is its index times this plus the map
	/// offset.
	/// </summary>
	public const float TILE_SIZE = 3f;
	public const float HALF_TILE_SIZE = TILE_SIZE / 2f;

	/// <summary>
	/// Queue length at which playback is told to stop delaying: 8 or more pending events turns on
	/// aggressive mode, while 7 leaves it off.
	/// </summary>
	private const int SPEEDRUN_THRESHOLD = 8;

	/// <summary>
	/// Set by OnBattleBegin so that the grid is centred on the world origin; shared by every
	/// placement that converts tile indices to world space.
	/// </summary>
	public static float MapXOffset;
	public static float MapZOffset;

	public BlockingTilePrefabs TilePrefabs = new();

	/// <summary>
	/// Filled by SetFighterController and emptied by Cleanup, or per fighter by
	/// ExecuteFighterExitBattle.
	/// </summary>
	private readonly Dictionary<PitFighter, FighterController> _fighters = new();
	
	private readonly Queue<IQueuedEvent> _events = new();

	private FighterController _focusOverride;

	/// <summary>
	/// Every subscription only enqueues, so logic events are replayed later at the pace the
	/// controllers allow.
	/// </summary>
	protected override void OnManagerAwake() {
		this.Subscribe<FighterActiveTurnEventArgs>(e => QueueEvent<FighterActiveTurnEventArgs>(ExecuteOnFighterTurn, e));
		this.Subscribe<FighterAttackMissedEventArgs>(e => QueueEvent<FighterAttackMissedEventArgs>(ExecuteOnFighterAttackMissed, e));
		this.Subscribe<FighterDamagedTargetEventArgs>(e => QueueEvent<FighterDamagedTargetEventArgs>(ExecuteOnFighterDamagedTarget, e));
		this.Subscribe<FighterHealedTargetEventArgs>(e => QueueEvent<FighterHealedTargetEventArgs>(ExecuteOnFighterHealedTarget, e));
		this.Subscribe<FighterHastedTargetEventArgs>(e => QueueEvent<FighterHastedTargetEventArgs>(ExecuteOnFighterHastedTarget, e));
		this.Subscribe<FighterMissedTargetEventArgs>(e => QueueEvent<FighterMissedTargetEventArgs>(ExecuteOnFighterMissedTarget, e));
		this.Subscribe<FighterMovedEventArgs>(e => QueueEvent<FighterMovedEventArgs>(ExecuteOnFighterMoved, e));
		this.Subscribe<FighterDashEventArgs>(e => QueueEvent<FighterDashEventArgs>(ExecuteOnFighterDashed, e));
		this.Subscribe<FighterKnockbackEventArgs>(e => QueueEvent<FighterKnockbackEventArgs>(ExecuteOnFighterKnockback, e));
		this.Subscribe<FighterPushedEventArgs>(e => QueueEvent<FighterPushedEventArgs>(ExecuteOnFighterPushed, e));
		this.Subscribe<FighterTauntedEventArgs>(e => QueueEvent<FighterTauntedEventArgs>(ExecuteOnFighterTaunted, e));
		this.Subscribe<FighterWaitsEventArgs>(e => QueueEvent<FighterWaitsEventArgs>(ExecuteOnFighterWaits, e));
		this.Subscribe<FighterGuardsEventArgs>(e => QueueEvent<FighterGuardsEventArgs>(ExecuteOnFighterGuards, e));
		this.Subscribe<FighterRestsEventArgs>(e => QueueEvent<FighterRestsEventArgs>(ExecuteOnFighterRests, e));
		this.Subscribe<FighterExitBattleEventArgs>(e => QueueEvent<FighterExitBattleEventArgs>(ExecuteFighterExitBattle, e));
	}

	protected override void OnManagerStart() {}
	protected override void OnManagerDestroy() {}

	protected override void OnManagerUpdate() {
		// While a load is pending the queue is kept untouched rather than cleared.
		if (UiManager.IsLoadPending) {
			return;
		}
		
		switch (UiManager.Mode) {
			// Outside battle mode, or with no battle, Cleanup runs on every update; it does little
			// once the queue and dictionary are empty.
			case ClientGameMode.Battle when ClientManager.Battle != null: {
				if (_events.Count > 0) {
					bool aggressive = _events.Count >= SPEEDRUN_THRESHOLD;
					// All returns true on an empty dictionary, so events still drain when no
					// controllers are registered.
					if (_fighters.Values.All(static o => o.CanExecuteEvents)) {
						foreach (var mon in _fighters.Values) {
							// The flag is rewritten before each dequeue, so it drops back to false
							// once the backlog falls below the threshold.
							mon.DoNotDelayNextEvent = aggressive;
						}
						var evt = _events.Dequeue();
						evt.Execute();
					}
				}
				break;
			}

			default:
				Cleanup();
				break;
		}
	}

	/// <summary>
	/// Resets the camera override, drops pending events and destroys every controller's GameObject;
	/// the null check skips controllers Unity has already destroyed.
	/// </summary>
	private void Cleanup() {
		_focusOverride = null;
		if (_events.Count > 0) {
			_events.Clear();
		}
		if (_fighters.Count > 0) {
			foreach (var instance in _fighters.Values) {
				if (instance != null) {
					Destroy(instance.gameObject);
				}
			}
			_fighters.Clear();
		}
	}

	/// <summary>
	/// A second call for the same fighter replaces the earlier controller without destroying it.
	/// </summary>
	public void SetFighterController(PitFighter fighter, FighterController controller) {
		_fighters[fighter] = controller;
	}
	
	/// <summary>
	/// Builds edge visuals around naturally blocked tiles under a new parent object; any exception
	/// is logged, so a failure part way leaves a partly populated map.
	/// </summary>
	public void PopulateBlockingObjects(PitBattle battle) {
		try {
			var parent = new GameObject("Map Blocking Instances");
			
			var map = battle.Map;
			int mapSize = map.Size;
			
			// locate natural blocking tiles
			var naturalBlocking = new bool[mapSize][];
			for (int X = 0; X < mapSize; X++) {
				naturalBlocking[X] = new bool[mapSize];
				for (int Y = 0; Y < mapSize; Y++) {
					var node = map.GetNode(X, Y);
					// Missing nodes are recorded as blocked, so scenery treats holes in the map
					// like blocking tiles.
					naturalBlocking[X][Y] = node == null || node.IsNaturalBlocked;

					if (node == null) {
						continue;
					}
					
					// Only a blocked tile that borders at least one open tile gets an edge prefab.
					var needEdges = NeedsBlockingEdges(node);
					if (!needEdges) {
						continue;
					}
					
					// Each flag is true when that neighbour is absent or blocked; TilePrefabs
					// picks a prefab for the combination and may return null for combinations it
					// has none for.
					var edgePrefab = TilePrefabs.GetEdge(
						node.N == null || node.N.IsNaturalBlocked,
						node.S == null || node.S.IsNaturalBlocked,
						node.E == null || node.E.IsNaturalBlocked,
						node.W == null || node.W.IsNaturalBlocked
					);
					if (edgePrefab == null) {
						continue;
					}

					var instance = Instantiate(edgePrefab);
					// Parent without keeping world position; the absolute world position is then
					// set directly.
					instance.transform.SetParent(parent.transform, false);
					// With map size 5 the offset is -6, so X=0 lands at -6 and X=4 at 6.
					instance.transform.position = new Vector3(node.X * TILE_SIZE + MapXOffset, BlockingGridY, node.Y * TILE_SIZE + MapZOffset);
				}
			}

			// Scenery is optional; when present it receives the blocking grid and the same offsets
			// and parent.
			var sceneryObjects = FindObjectOfType<MapSceneryObjects>();
			if (sceneryObjects != null) {
				sceneryObjects.Populate(naturalBlocking, parent, MapXOffset, MapZOffset);
			}
			
		} catch(Exception ex) {
			Debug.LogError(ex);
		}
	}
	
	/// <summary>
	/// Pairs a typed handler with its event args so that the queue can hold mixed event types
	/// behind IQueuedEvent.
	/// </summary>
	private sealed class QueuedEvent<T> : IQueuedEvent where T : GameEventArgs {
		
		private readonly Action<T> _onExecute;
		private readonly T _state;

		public QueuedEvent(Action<T> onExecute, T state) {
			_onExecute = onExecute;
			_state = state;
		}
		
		public void Execute() => _onExecute(_state);
	}
	
	private void QueueEvent<T>(Action<T> action, T state) where T : GameEventArgs {
		// Printing is deferred when an event is queued; most handlers clear the flag once the
		// event actually plays.
		state.DelayPrint = true;
		_events.Enqueue(new QueuedEvent<T>(action, state));
	}

	private interface IQueuedEvent {
		void Execute();
	}

	/// <summary>
	/// Offsets are set even when no instance exists, but the scene is loaded only when one does.
	/// </summary>
	public static void OnBattleBegin(PitBattle battle) {

		if (Instance != null) {
			Instance.Cleanup();
		}
		
		var map = battle.Map;
		// The offset is -size*1.5+1.5; size 4 gives -4.5, so tiles sit at -4.5, -1.5, 1.5 and 4.5.
		var mapOffsetX = -map.Size * HALF_TILE_SIZE + HALF_TILE_SIZE;
		
		MapXOffset = mapOffsetX;
		// One value serves both axes because the node grid is square (Size by Size).
		MapZOffset = mapOffsetX;
		
		if (Instance != null) {
			DireSceneManager.Load(battle);
		}
	}

	public static void OnBattleEnd() {
		if (Instance != null) {
			Instance.Cleanup();
		}
	}
	
	/// <summary>
	/// True for a blocked node with at least one existing open neighbour; missing neighbours do not
	/// count as open.
	/// </summary>
	private static bool NeedsBlockingEdges(BattleNode node) {
		if (node == null || !node.IsNaturalBlocked) {
			return false;
		}
		if (node.N != null && !node.N.IsNaturalBlocked) return true;
		if (node.S != null && !node.S.IsNaturalBlocked) return true;
		if (node.E != null && !node.E.IsNaturalBlocked) return true;
		if (node.W != null && !node.W.IsNaturalBlocked) return true;
		return false;
	}
	
	public static void Focus(PitFighter fighter) {
		Focus(Get(fighter));
	}
	
	private static void Focus(FighterController active) {
		if (active == null) {
			return;
		}

		// While an override is active, only the overridden fighter may take focus.
		if (Instance._focusOverride != null && Instance._focusOverride != active) {
			return;
		}
		
		// Tells the camera whether the focused fighter belongs to the local player.
		bool isMy = active.MyFighter.Player == ClientManager.MyPlayer;
		DireCameraManager.SetBattleModeFocus(active.Top, active.Top, isMy, false, true);
	}

	/// <summary>
	/// Hides every controller's health bar except the one whose MyInstance matches exclude.
	/// </summary>
	public static void HideAllHealthBars(FighterInstance exclude = null) {
		if (Instance == null) {
			return;
		}
		foreach (var mon in Instance._fighters.Values) {
			if (exclude == null || mon.MyInstance != exclude) {
				mon.SetOverrideHideHealthBar(true);
			}
		}
	}

	public static void ShowAllHealthBars() {
		if (Instance == null) {
			return;
		}
		foreach (var mon in Instance._fighters.Values) {
			mon.SetOverrideHideHealthBar(false);
		}
	}

	/// <summary>
	/// A null or unregistered fighter releases the override and returns focus to the active
	/// fighter; otherwise the camera is locked on the given fighter.
	/// </summary>
	public static void OverrideCameraFocus(FighterInstance fighter) {
		var controller = Get(fighter);
		if (controller == null) {
			Instance._focusOverride = null;
			var battle = ClientManager.Battle;
			if (battle != null && battle.ActiveFighter != null) {
				Focus(battle.ActiveFighter.MyFighter);
			}
			return;
		}

		Instance._focusOverride = controller;
		DireCameraManager.SetBattleModeFocus(controller.Top, controller.Top, false, true, true);
	}

	/// <summary>
	/// Handlers share one pattern: resolve the controller, stop if it is missing or skipping, clear
	/// DelayPrint, arm the controller's next-event timeout, then play the animation.
	/// </summary>
	private static void ExecuteOnFighterTurn(FighterActiveTurnEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnMyTurnBegins();
		Focus(fighter);
	}
	
	private static void ExecuteOnFighterAttackMissed(FighterAttackMissedEventArgs e) {
		var attacker = Get(e.Fighter);
		if (SkipEvents(attacker)) {
			return;
		}
		
		e.DelayPrint = false;
		attacker.SetNextEventsTimeout();
		attacker.OnAttackMissed(e);
	}

	/// <summary>
	/// Two-party handlers require both controllers, arm both timeouts, and leave DelayPrint as
	/// QueueEvent set it.
	/// </summary>
	private static void ExecuteOnFighterDamagedTarget(FighterDamagedTargetEventArgs e) {
		var attacker = Get(e.Fighter);
		if (SkipEvents(attacker)) {
			return;
		}
		
		var target = Get(e.Target);
		if (SkipEvents(target)) {
			return;
		}

		attacker.SetNextEventsTimeout();
		target.SetNextEventsTimeout();
		attacker.OnDamagedTarget(e, target);
	}

	private static void ExecuteOnFighterHealedTarget(FighterHealedTargetEventArgs e) {
		var healer = Get(e.Fighter);
		if (SkipEvents(healer)) {
			return;
		}

		var target = Get(e.Target);
		if (SkipEvents(target)) {
			return;
		}

		healer.SetNextEventsTimeout();
		target.SetNextEventsTimeout();
		healer.OnHealedTarget(e, target);
	}

	private static void ExecuteOnFighterHastedTarget(FighterHastedTargetEventArgs e) {
		var caster = Get(e.Fighter);
		if (SkipEvents(caster)) {
			return;
		}

		var target = Get(e.Target);
		if (SkipEvents(target)) {
			return;
		}

		caster.SetNextEventsTimeout();
		target.SetNextEventsTimeout();
		caster.OnHastedTarget(e, target);
	}

	private static void ExecuteOnFighterMissedTarget(FighterMissedTargetEventArgs e) {
		var attacker = Get(e.Fighter);
		if (SkipEvents(attacker)) {
			return;
		}

		var target = Get(e.Target);
		if (SkipEvents(target)) {
			return;
		}

		attacker.SetNextEventsTimeout();
		target.SetNextEventsTimeout();
		attacker.OnMissedTarget(e, target);
	}

	private static void ExecuteOnFighterMoved(FighterMovedEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnMoved(e);
	}

	private static void ExecuteOnFighterDashed(FighterDashEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnDashed(e);
	}

	private static void ExecuteOnFighterKnockback(FighterKnockbackEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnKnockback(e);
	}

	/// <summary>
	/// Push and taunt clear DelayPrint but arm no timeouts; the acting fighter reacts before the
	/// affected one.
	/// </summary>
	private static void ExecuteOnFighterPushed(FighterPushedEventArgs e) {
		var pusher = Get(e.Attacker);
		if (SkipEvents(pusher)) {
			return;
		}

		var pushed = Get(e.Fighter);
		if (SkipEvents(pushed)) {
			return;
		}
		
		e.DelayPrint = false;
		pusher.OnPushedOther(e);
		pushed.OnWasPushed(e);
	}
	
	private static void ExecuteOnFighterTaunted(FighterTauntedEventArgs e) {
		var attacker = Get(e.Attacker);
		if (SkipEvents(attacker)) {
			return;
		}

		var target = Get(e.Target);
		if (SkipEvents(target)) {
			return;
		}
		
		e.DelayPrint = false;
		attacker.OnTauntedOther(e);
		target.OnWasTaunted(e);
	}

	private static void ExecuteOnFighterWaits(FighterWaitsEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnWaits(e);
	}

	private static void ExecuteOnFighterGuards(FighterGuardsEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnGuards(e);
	}

	private static void ExecuteOnFighterRests(FighterRestsEventArgs e) {
		var fighter = Get(e.Fighter);
		if (SkipEvents(fighter)) {
			return;
		}
		
		e.DelayPrint = false;
		fighter.SetNextEventsTimeout();
		fighter.OnRests(e);
	}
	
	/// <summary>
	/// Only a missing controller stops this event; SkipEvents is not checked.
	/// </summary>
	private static void ExecuteFighterExitBattle(FighterExitBattleEventArgs e) {
		var controller = Get(e.Fighter);
		if (controller == null) {
			return;
		}
		
		e.DelayPrint = false;
		var monster = controller.MyInstance;

		// A fighter that gave up plays a backward death fall and stays registered; a hidden
		// fighter or one without an instance is destroyed and unregistered; any other exit does
		// nothing here.
		if (e.GaveUp) {
			controller.DoDeathFallBackward(false);
		} else if (monster == null || e.Hide) {
			Destroy(controller.gameObject);
			Instance._fighters.Remove(e.Fighter);
		}
	}

	/// <summary>
	/// Treats an unregistered fighter the same as one whose controller asks to skip events.
	/// </summary>
	private static bool SkipEvents(FighterController fighter) {
		return fighter == null || fighter.SkipEvents;
	}

	/// <summary>
	/// Returns the dictionary's live value collection, or null when there is no manager instance.
	/// </summary>
	public static IEnumerable<FighterController> GetAllFighterControllers() {
		return Instance == null
			? null
			: Instance._fighters.Values;
	}

	public static FighterController Get(FighterInstance fighter) {
		return fighter == null
			? null
			: Get(fighter.MyFighter);
	}

	public static FighterController Get(PitFighter fighter) {
		if (Instance == null) {
			return null;
		}
		
		// for predefined monsters, a null PitFighter could occur
		if (fighter == null) {
			return null;
		}

		// A fighter that was never registered leaves result null.
		Instance._fighters.TryGetValue(fighter, out var result);
		return result;
	}
}
