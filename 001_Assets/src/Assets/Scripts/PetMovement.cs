/*
 * Steers a pet after StayNearTargetObject on each physics step, using one of three movement styles
 * chosen by PetType. Start clamps the wander ranges and puts every listed pet type in Move.
 * FixedUpdate then calls MovePet or IdlePet according to _currentPetState, and each of those
 * methods flips the state when the distance to the goal crosses HoldDistance. Birds and dragons
 * aim at _flyToPos, a point NewFlyPos keeps two units above the target, while quadrupeds head for
 * the target itself. Each step turns the pet with Quaternion.Slerp, moves it along
 * transform.forward and cross-fades named clips on its Animation component.
 */
using UnityEngine;

public class PetMovement : MonoBehaviour
{
    /// <summary>
    /// Chooses which switch branch Start, IdlePet and MovePet take; each member has its own follow,
    /// idle and wander rules.
    /// </summary>
    public enum PetBehavior
    {
        Quadropod,
        Bird,
        Dragon,
    }

    public PetBehavior PetType;

    /// <summary>
    /// The object the pet follows; while it is null, FixedUpdate only cross-fades the idle clip and
    /// moves nothing.
    /// </summary>
    public GameObject StayNearTargetObject;
    /// <summary>
    /// Perch for the Bird type: while it is set, IdlePet flies the bird onto it and then pins the
    /// bird's position and rotation to it every step.
    /// </summary>
    public GameObject MountPoint;

    /// <summary>
    /// Enables the random offsets that IdlePet adds around the hover point; without it the dragon
    /// stays on its idle clip and the bird aims straight at _flyToPos.
    /// </summary>
    public bool Wander;

    /// <summary>
    /// _landed is true once a bird has snapped onto MountPoint; _wandering marks a dragon flying
    /// toward its current wander point.
    /// </summary>
    private bool _landed;
    private bool _boidCollidee;
    private bool _wandering;

    private enum PetState
    {
        Idle,
        Move,
    }

    /// <summary>
    /// Move or Idle; FixedUpdate dispatches on it, and the distance checks in MovePet and IdlePet
    /// switch it back and forth.
    /// </summary>
    private PetState _currentPetState;

    /// <summary>
    /// _flyToPos is the hover goal written by NewFlyPos; _wanderAmount is a random offset added to
    /// it, with x and z in ±WanderWidth and y from 0 to WanderHeight.
    /// </summary>
    private Vector3 _flyToPos;
    private Vector3 _wanderAmount;
    private Vector3 _targetDestination;

    private float _distanceToTarget;
    /// <summary>
    /// Game time after which a new wander offset may be picked; Start sets it four seconds ahead
    /// and each pick pushes it WanderFrequency seconds further.
    /// </summary>
    private float _nextActionTime;

    /// <summary>
    /// Units per second for normal steps; DashSpeed replaces it when the goal is farther than
    /// DistanceForDash. TurnSpeed is the per-second Slerp rate used by several of the turns.
    /// </summary>
    public float Speed = 1;
    public float DashSpeed = 3;
    public float TurnSpeed = 2;
    /// <summary>
    /// Distance from the goal that separates the Move and Idle states; Start also uses it as the
    /// upper limit for WanderWidth and WanderHeight.
    /// </summary>
    public float HoldDistance = 1;
    public float DistanceForDash = 3;
    public float WanderWidth = 0.5f;
    public float WanderHeight = 0.5f;
    public float WanderFrequency = 1;

    /// <summary>
    /// Clip names that Play and CrossFade look up on the Animation component.
    /// </summary>
    public string _dash = "glide";
    public string _move = "fly";
    public string _idle = "idle";
    public string _landedIdle = "idle1";
    public string _landing = "landing";
    public string _takeOff = "goToFly";

    // Use this for initialization
    void Start()
    {
        // Clamps the wander ranges so no single axis of an offset exceeds HoldDistance; for
        // example, HoldDistance 1 with WanderWidth 1.5 leaves WanderWidth at 1.
        if (WanderHeight > HoldDistance)
        {
            WanderHeight = HoldDistance;
        }
        if (WanderWidth > HoldDistance)
        {
            WanderWidth = HoldDistance;
        }
        // Idle is the fallback for a PetType outside the three cases; each listed type starts in
        // Move, waits four seconds before its first wander pick and plays the move clip.
        _currentPetState = PetState.Idle;
        switch (PetType)
        {
            case PetBehavior.Bird:
                _currentPetState = PetState.Move;
                // The bird computes its hover point at once only if a target exists, because
                // NewFlyPos reads the target's transform.
                if (StayNearTargetObject)
                {
                    NewFlyPos();
                }
                _nextActionTime = Time.time + 4;
                GetComponent<Animation>().Play(_move);
                break;

            case PetBehavior.Dragon:
                _currentPetState = PetState.Move;
                _nextActionTime = Time.time + 4;
                GetComponent<Animation>().Play(_move);
                break;

            case PetBehavior.Quadropod:
                _currentPetState = PetState.Move;
                _nextActionTime = Time.time + 4;
                GetComponent<Animation>().Play(_move);
                break;
        }
    }

    private void FixedUpdate()
    {
        // Without a target no movement runs, and the current state is kept for when a target is
        // assigned.
        if (!StayNearTargetObject)
        {
            GetComponent<Animation>().CrossFade(_idle);
            return;
        }
        // Both checks run in order, so a pet that MovePet switches to Idle also gets an IdlePet
        // call in the same step. Time.deltaTime inside FixedUpdate returns the fixed timestep,
        // which sets the step sizes below.
        if (StayNearTargetObject && _currentPetState == PetState.Move)
        {
            MovePet();
        }
        if (StayNearTargetObject && _currentPetState == PetState.Idle)
        {
            IdlePet();
        }
    }

    /// <summary>
    /// Runs each step while the pet is near its goal; besides idling, it handles wandering, the
    /// bird's landing on MountPoint and the switch back to Move.
    /// </summary>
    public void IdlePet()
    {
        switch (PetType)
        {
            case PetBehavior.Bird:
                // Refreshes the hover point so that a moving target is tracked while the bird
                // idles.
                NewFlyPos();
                // Free hovering applies only to a bird that is neither perched nor given a perch;
                // it keeps flying forward at Speed and steers toward the hover point, plus the
                // wander offset when Wander is on.
                if (!_landed && !MountPoint)
                {
                    GetComponent<Animation>().CrossFade(_move);
                    if (Wander)
                    {
                        // A fresh offset is drawn once per WanderFrequency seconds; between draws
                        // the bird keeps steering at the same offset point.
                        if (Time.time > _nextActionTime)
                        {
                            _nextActionTime = Time.time + WanderFrequency;
                            _wanderAmount = new Vector3(Random.Range(-WanderWidth, WanderWidth), Random.Range(0.0f, WanderHeight), Random.Range(-WanderWidth, WanderWidth));
                        }
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((_flyToPos + _wanderAmount) - transform.position), TurnSpeed * Time.deltaTime);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_flyToPos - transform.position), TurnSpeed * Time.deltaTime);
                    }
                    transform.position += transform.forward * Speed * Time.deltaTime;
                }

                // The landing approach has three distance bands. From 3 units out, the bird glides
                // at Speed / 1.5 with a fixed turn rate of 6. From 0.1 to 3 units it flies at
                // Speed / 2, switching to the landing clip below 0.2. Below 0.1 it snaps onto the
                // perch. With Speed 1 and 2.5 units left, it moves 0.5 units per second on the
                // move clip.
                if (MountPoint && !_landed)
                {
                    var distanceToLand = Vector3.Distance(MountPoint.transform.position, transform.position);
                    if (distanceToLand >= 3)
                    {
                        GetComponent<Animation>().CrossFade(_dash);
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(MountPoint.transform.position - transform.position), 6 * Time.deltaTime);
                        transform.position += transform.forward * Speed / 1.5f * Time.deltaTime;
                    }
                    else if (distanceToLand >= .1f && distanceToLand < 3)
                    {
                        if (distanceToLand >= .2f)
                        {
                            GetComponent<Animation>().CrossFade(_move);
                        }
                        if (distanceToLand < .2f)
                        {
                            GetComponent<Animation>().CrossFade(_landing);
                        }
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(MountPoint.transform.position - transform.position), 6 * Time.deltaTime);
                        transform.position += transform.forward * Speed / 2 * Time.deltaTime;
                    }
                    if (distanceToLand < .1f)
                    {
                        transform.rotation = MountPoint.transform.rotation;
                        transform.position = MountPoint.transform.position;
                        GetComponent<Animation>().CrossFade(_landedIdle);
                        _landed = true;
                    }
                }
                // While perched, the bird copies the perch transform every step, so it rides along
                // if MountPoint moves.
                if (_landed && MountPoint)
                {
                    transform.rotation = MountPoint.transform.rotation;
                    transform.position = MountPoint.transform.position;
                }

                // Clearing MountPoint after landing plays the take-off clip and frees the bird to
                // hover again from the next step.
                if (_landed && !MountPoint)
                {
                    GetComponent<Animation>().CrossFade(_takeOff);
                    _landed = false;
                }

                // Only a bird without a perch returns to Move, once it is more than HoldDistance
                // from the hover point; with a MountPoint set, the bird stays in Idle.
                if (!MountPoint)
                {
                    var distanceToTarget = Vector3.Distance(_flyToPos, transform.position);
                    if (distanceToTarget > HoldDistance)
                    {
                        if (_landed)
                        {
                            GetComponent<Animation>().CrossFade(_takeOff);
                        }
                        _landed = false;
                        _currentPetState = PetState.Move;
                    }
                }
                break;

            case PetBehavior.Dragon:
                NewFlyPos();
                // The dragon alternates between standing on the idle clip and flying to a wander
                // point; a new point is drawn only when Wander is on and the timer has expired.
                if (!_wandering)
                {
                    GetComponent<Animation>().CrossFade(_idle);
                    if (Time.time > _nextActionTime && Wander)
                    {
                        _nextActionTime = Time.time + WanderFrequency;
                        _wanderAmount = new Vector3(Random.Range(-WanderWidth, WanderWidth), Random.Range(0.0f, WanderHeight), Random.Range(-WanderWidth, WanderWidth));
                        _wandering = true;
                    }
                }
                else
                {
                    GetComponent<Animation>().CrossFade(_move);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((_flyToPos + _wanderAmount) - transform.position), TurnSpeed * Time.deltaTime);
                    transform.position += transform.forward * Speed * Time.deltaTime;
                    // Getting within 2 units of the wander point ends the trip and restarts the
                    // WanderFrequency wait.
                    float distanceToWander = Vector3.Distance(_flyToPos + _wanderAmount, transform.position);
                    if (distanceToWander <= 2)
                    {
                        _wandering = false;
                        _nextActionTime = Time.time + WanderFrequency;
                    }
                }
                // Whether or not it is wandering, a dragon HoldDistance or more from the hover
                // point cancels the wander and hands control to MovePet.
                var distanceToTg = Vector3.Distance(_flyToPos, transform.position);
                if (distanceToTg >= HoldDistance)
                {
                    _wandering = false;
                    _currentPetState = PetState.Move;
                }
                break;

            case PetBehavior.Quadropod:
                // Unlike the flyers, the quadruped measures distance to the target object itself,
                // not to a point above it.
                GetComponent<Animation>().CrossFade(_idle);
                _distanceToTarget = Vector3.Distance(transform.position, StayNearTargetObject.transform.position);
                // On the step where the timer expires, it draws an offset, cross-fades the move
                // clip and takes one turn-and-step toward _flyToPos plus that offset.
                if (Time.time > _nextActionTime && Wander)
                {
                    _nextActionTime = Time.time + WanderFrequency;
                    _wanderAmount = new Vector3(Random.Range(-WanderWidth, WanderWidth), Random.Range(0.0f, WanderHeight), Random.Range(-WanderWidth, WanderWidth));
                    GetComponent<Animation>().CrossFade(_move);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((_flyToPos + _wanderAmount) - transform.position), 2 * Time.deltaTime);
                    transform.position += transform.forward * Speed * Time.deltaTime;
                }
                // Switches to Move at HoldDistance or more, using the distance measured at the top
                // of this branch.
                if (_distanceToTarget >= HoldDistance)
                {
                    _currentPetState = PetState.Move;
                }
                break;
        }
    }

    /// <summary>
    /// Chases the goal each step; once the pet is close enough it switches to Idle, so IdlePet
    /// takes over from the next call.
    /// </summary>
    public void MovePet()
    {
        switch (PetType)
        {
            case PetBehavior.Bird:
                NewFlyPos();
                // Worked case with HoldDistance 1 and DistanceForDash 3: at 5 units the bird
                // glides at DashSpeed, at 2 units it flies at Speed, and at 0.8 units it turns
                // Idle. The turn rate here is a fixed 5 rather than TurnSpeed.
                _distanceToTarget = Vector3.Distance(transform.position, _flyToPos);
                if (_distanceToTarget > HoldDistance)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_flyToPos - transform.position), 5 * Time.deltaTime);
                    if (_distanceToTarget > DistanceForDash)
                    {
                        GetComponent<Animation>().CrossFade(_dash);
                        transform.position += transform.forward * DashSpeed * Time.deltaTime;
                    }
                    else
                    {
                        GetComponent<Animation>().CrossFade(_move);
                        transform.position += transform.forward * Speed * Time.deltaTime;
                    }
                }
                else if (_distanceToTarget <= HoldDistance)
                {
                    _currentPetState = PetState.Idle;
                }
                break;

            case PetBehavior.Dragon:
                NewFlyPos();
                _distanceToTarget = Vector3.Distance(transform.position, _flyToPos);
                // The dragon turns at a fixed rate of 4 and keeps moving on every Move step; it
                // goes Idle only once it is strictly closer than HoldDistance.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_flyToPos - transform.position), 4 * Time.deltaTime);
                if (_distanceToTarget > DistanceForDash)
                {
                    GetComponent<Animation>().CrossFade(_dash);
                    transform.position += transform.forward * DashSpeed * Time.deltaTime;
                }
                else
                {
                    GetComponent<Animation>().CrossFade(_move);
                    transform.position += transform.forward * Speed * Time.deltaTime;
                }
                transform.position += transform.forward * Speed * Time.deltaTime;
                if (_distanceToTarget < HoldDistance)
                {
                    _currentPetState = PetState.Idle;
                }
                break;

            case PetBehavior.Quadropod:
                // The quadruped chases the target object itself rather than a hover point, turning
                // at TurnSpeed; at exactly HoldDistance it keeps moving, and below that it goes
                // Idle.
                _distanceToTarget = Vector3.Distance(transform.position, StayNearTargetObject.transform.position);
                if (_distanceToTarget >= HoldDistance)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(StayNearTargetObject.transform.position - transform.position), TurnSpeed * Time.deltaTime);
                    if (_distanceToTarget > DistanceForDash)
                    {
                        GetComponent<Animation>().CrossFade(_dash);
                        transform.position += transform.forward * DashSpeed * Time.deltaTime;
                    }
                    else
                    {
                        GetComponent<Animation>().CrossFade(_move);
                        transform.position += transform.forward * Speed * Time.deltaTime;
                    }
                }
                else if (_distanceToTarget < HoldDistance)
                {
                    _currentPetState = PetState.Idle;
                }
                break;
        }
    }

    /// <summary>
    /// Sets the hover goal two units above the target, so a target at (4, 0, 7) gives (4, 2, 7).
    /// Callers must have checked that StayNearTargetObject is set.
    /// </summary>
    private void NewFlyPos()
    {
        _flyToPos = new Vector3(StayNearTargetObject.transform.position.x, StayNearTargetObject.transform.position.y + 2, StayNearTargetObject.transform.position.z);
    }
}
