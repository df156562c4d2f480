/*
 * Turns a squad's action into an integer on the attached Animator and fires a trigger so the
 * controller changes animation. Several actions share one integer. A request for the integer
 * already sent is dropped, so callers may call Set every frame without re-firing the trigger. The
 * cached value is reset when the component is disabled, so the first call after re-enabling always
 * reaches the Animator again.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using UnityEngine;

[DisallowMultipleComponent]
public class DungeonSquadAnimator : SbBehaviour
{
    /// <summary>
    /// Hashes are computed once so that updates avoid string lookups. The names must match
    /// parameters in the Animator controller.
    /// </summary>
    private static readonly int INT_STATE_HASH = Animator.StringToHash("Int_State");
    private static readonly int TRIGGER_STATE_HASH = Animator.StringToHash("Trigger_State");

    private const int INT_IDLE = 0;
    private const int INT_WALK = 1;
    private const int INT_WALK_PREP = 11;
    private const int INT_FIGHT = 2;
    private const int INT_GUARD = 3;
    private const int INT_HARVEST = 4;
    private const int INT_REST = 5;
    private const int INT_SEARCH = 6;
    private const int INT_TERROR = 7;
    private const int INT_CONFUSED = 8;
    private const int INT_EXIT = 10;

    private Animator _animator;
    /// <summary>
    /// Last integer sent to the Animator. int.MinValue matches no state constant, so the first Set
    /// always writes through.
    /// </summary>
    private int _lastInt = int.MinValue;

    private void Awake()
    {
        this._animator = base.GetComponent<Animator>();
        // Because _lastInt is still int.MinValue here, this always writes INT_IDLE (0) and fires
        // the trigger.
        this.Set(SquadAction.IdleNotGuarding);
    }
    private void OnDisable()
    {
        // Forgetting the cached value means the first Set after re-enabling writes the parameter
        // and fires the trigger, even when the value is unchanged.
        this._lastInt = int.MinValue;
    }

    /// <summary>
    /// The controller calls this while the model is still travelling, whatever the squad's logical
    /// action is.
    /// </summary>
    public void DoWalking()
    {
        this.Set(INT_WALK);
    }
    public void Set(SquadAction action)
    {
        this.Set(DungeonSquadAnimator.GetInt(action));
    }
    private void Set(int value)
    {
        // Returning early keeps the trigger from firing again each frame for an unchanged state.
        if (this._lastInt == value)
        {
            return;
        }

        this._lastInt = value;
        // The integer is written before the trigger so that the transition the trigger starts
        // reads the new value.
        this._animator.SetInteger(DungeonSquadAnimator.INT_STATE_HASH, value);
        this._animator.SetTrigger(DungeonSquadAnimator.TRIGGER_STATE_HASH);
    }

    /// <summary>
    /// For example, all eight MovingX and MovingRelicX actions give INT_WALK (1), while NULL and
    /// any action not listed give INT_IDLE (0).
    /// </summary>
    private static int GetInt(SquadAction action)
    {
        switch (action)
        {
            case SquadAction.IdleNotGuarding:
            case SquadAction.NULL:
                return DungeonSquadAnimator.INT_IDLE;


            case SquadAction.MovingNorth:
            case SquadAction.MovingSouth:
            case SquadAction.MovingWest:
            case SquadAction.MovingEast:

            case SquadAction.MovingRelicNorth:
            case SquadAction.MovingRelicSouth:
            case SquadAction.MovingRelicWest:
            case SquadAction.MovingRelicEast:
                return DungeonSquadAnimator.INT_WALK;


            case SquadAction.FightingNotGuarding:
            case SquadAction.Attacking:
            case SquadAction.FightingAndGuarding:
                return DungeonSquadAnimator.INT_FIGHT;

            case SquadAction.IdleAndGuarding:
            case SquadAction.StartingGuard:
                return DungeonSquadAnimator.INT_GUARD;

            case SquadAction.Gathering:
                return DungeonSquadAnimator.INT_HARVEST;

            case SquadAction.Resting:
                return DungeonSquadAnimator.INT_REST;

            case SquadAction.Searching:
                return DungeonSquadAnimator.INT_SEARCH;

            case SquadAction.Terrified:
                return DungeonSquadAnimator.INT_TERROR;

            case SquadAction.Confused:
            case SquadAction.Puzzled:
                return DungeonSquadAnimator.INT_CONFUSED;

            case SquadAction.ExitWorldMap:
            case SquadAction.LoggingOut:
                return DungeonSquadAnimator.INT_EXIT;

            default:
                return DungeonSquadAnimator.INT_IDLE;
        }
    }
}
