using Brarator;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using UnityEngine;

[DisallowMultipleComponent]
public class DungeonSquadAnimator : SbBehaviour
{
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
    private int _lastInt = int.MinValue;

    private void Awake()
    {
        this._animator = base.GetComponent<Animator>();
        this.Set(SquadAction.FreeRoam);
    }
    private void OnDisable()
    {
        this._lastInt = int.MinValue;
    }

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
        if (this._lastInt == value)
        {
            return;
        }

        this._lastInt = value;
        this._animator.SetInteger(DungeonSquadAnimator.INT_STATE_HASH, value);
        this._animator.SetTrigger(DungeonSquadAnimator.TRIGGER_STATE_HASH);
    }

    private static int GetInt(SquadAction action)
    {
        switch (action)
        {
            case SquadAction.FreeRoam:
            case SquadAction.EnterEncounter:
            case SquadAction.CountdownJump:
                return DungeonSquadAnimator.INT_IDLE;


            case SquadAction.MovingUp:
            case SquadAction.MovingDown:
            case SquadAction.MovingLeft:
            case SquadAction.MovingRight:

            case SquadAction.MovingFast_Up:
            case SquadAction.MovingFast_Down:
            case SquadAction.MovingFast_Left:
            case SquadAction.MovingFast_Right:
                return DungeonSquadAnimator.INT_WALK;


            case SquadAction.Fight:
            case SquadAction.FightStart:
            case SquadAction.FightVictory:
                return DungeonSquadAnimator.INT_FIGHT;

            case SquadAction.Guard:
            case SquadAction.GuardStart:
                return DungeonSquadAnimator.INT_GUARD;

            case SquadAction.Harvest:
                return DungeonSquadAnimator.INT_HARVEST;

            case SquadAction.Rest:
                return DungeonSquadAnimator.INT_REST;

            case SquadAction.SearchStart:
                return DungeonSquadAnimator.INT_SEARCH;

            case SquadAction.Terror:
                return DungeonSquadAnimator.INT_TERROR;

            case SquadAction.Confused:
            case SquadAction.Stuck:
                return DungeonSquadAnimator.INT_CONFUSED;

            case SquadAction.Exit:
            case SquadAction.Teleport:
                return DungeonSquadAnimator.INT_EXIT;

            default:
                return DungeonSquadAnimator.INT_IDLE;
        }
    }
}
