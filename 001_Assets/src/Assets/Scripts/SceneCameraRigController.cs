using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Brarator.Unity;

/// <summary>
/// Handles the position and rotation of scene cameras.
/// </summary>
public class SceneCameraRig : SbManager<SceneCameraRig>
{
    //==========================================================================================
    //
    //  Inspector
    //
    //==========================================================================================

    /// <summary>
    /// Our camera. This is what gets positioned and rotated to move the camera.
    /// </summary>
    public DireBattleCamera MyCamera;

    /// <summary>
    /// Where we want the camera to go when orbiting.
    /// </summary>
    public GameObject OrbitPosition;

    /// <summary>
    /// When spectating, each object in this array will be marked as a position for the camera.
    /// </summary>
    public GameObject[] SpectatePositions;

    /// <summary>
    /// When orbiting or spectating, this represents the focus of the camera, what it should look at while moving.
    /// </summary>
    public GameObject OrbitFocus;

    /// <summary>
    /// The default FOV to use when moving the camera around.
    /// </summary>
    public float DefaultFOV = 60.0f;

    /// <summary>
    /// The closest FOV to use when moving the camera around.
    /// </summary>
    public float ZoomInFOV = 45.0f;

    /// <summary>
    /// The farthest FOV to use when moving the camera around.
    /// </summary>
    public float ZoomOutFOV = 65.0f;

    /// <summary>
    /// The speed at which the camera should orbit when rotating the view.
    /// </summary>
    public float CameraOrbitSpeed = 0.2f;

    /// <summary>
    /// The speed at which the camera should zoom when pinched.
    /// </summary>
    public float CameraZoomSpeed = 0.01f;

    //==========================================================================================
    //
    //  Private Vars
    //
    //==========================================================================================
    
    GameObject _orbitTarget;
    /// <summary>
    /// The priority pair is the focus that the rig falls back to after 4 seconds elsewhere.
    /// </summary>
    GameObject _lookAtTarget;
    GameObject _priorityTarget;
    GameObject _priorityLookAt;

    bool _forceForwardRotation;
    bool _pendingEventLock;

    /// <summary>
    /// float.MinValue means no timed lock, since Time.time is never below it.
    /// </summary>
    float _eventLockTime = float.MinValue;
    /// <summary>
    /// Counts seconds spent on a non-priority focus. SetFocus resets it to 0.
    /// </summary>
    float _timeNotWatchingPriority;

    bool _spectateMode;
    bool _orbitMode;

    //==========================================================================================
    //
    //  Static Interface
    //
    //==========================================================================================

    /// <summary>
    /// Is a combat script locking out camera movements right now?
    /// </summary>
    public bool IsEventLocked
    {
        // Locked from the request until the first update that applies it, then for 5 more seconds.
        get { return _pendingEventLock || Time.time < _eventLockTime; }
    }

    /// <summary>
    /// If set to true, the camera will go into spectate mode.
    /// </summary>
    public static bool SpectateMode
    {
        // All static members quietly do nothing without an instance, and the getters then return
        // false.
        get
        {
            return SbManager<SceneCameraRig>.Instance != null && SbManager<SceneCameraRig>.Instance._spectateMode;
        }
        set
        {
            if (SbManager<SceneCameraRig>.Instance != null)
                SbManager<SceneCameraRig>.Instance.InternalSetSpectate(value);
        }
    }

    /// <summary>
    /// If true, the camera will go into an orbit mode that returns it to the main game focus.
    /// </summary>
    public static bool OrbitMode
    {
        get
        {
            return SbManager<SceneCameraRig>.Instance != null && SbManager<SceneCameraRig>.Instance._orbitMode;
        }
        set
        {
            if (SbManager<SceneCameraRig>.Instance != null)
                SbManager<SceneCameraRig>.Instance.InternalSetOrbit(value);
        }
    }

    /// <summary>
    /// Sets the configuration for the scene focus.
    /// </summary>
    /// <param name="orbitTarget">The target for orbit rotation to be centered around.</param>
    /// <param name="lookAtTarget">What the camera should look at while orbiting.</param>
    /// <param name="forceForwardRotation">If true, the orbit position will be forced to rotate with the forward planar vector of the target</param>
    /// <param name="isPriority">If true, this focus will be permanently set as the focus associated with the game and can
    /// recall back to it</param>
    public static void SetFocus(GameObject orbitTarget, GameObject lookAtTarget, bool forceForwardRotation, bool isPriority = false)
    {
        // Resetting the timer gives the new focus a full 4 seconds before the priority focus is
        // recalled.
        if (SbManager<SceneCameraRig>.Instance == null)
            return;

        SbManager<SceneCameraRig>.Instance._forceForwardRotation = forceForwardRotation;
        SbManager<SceneCameraRig>.Instance._orbitTarget = orbitTarget;
        SbManager<SceneCameraRig>.Instance._lookAtTarget = lookAtTarget;
        SbManager<SceneCameraRig>.Instance._timeNotWatchingPriority = 0.0f;

        if (isPriority)
        {
            SbManager<SceneCameraRig>.Instance._priorityTarget = orbitTarget;
            SbManager<SceneCameraRig>.Instance._priorityLookAt = lookAtTarget;
        }
    }

    /// <summary>
    /// Forces the camera rig to a position, and locks it until release is called.
    /// </summary>
    public static void RequestEventLock()
    {
        // The lock stays pending until an update gets past the target checks. That update turns it
        // into a 5 second timed lock.
        if (SbManager<SceneCameraRig>.Instance != null)
        {
            SbManager<SceneCameraRig>.Instance._pendingEventLock = true;
            // Clears any running timed lock so the new 5 seconds start when this one is applied.
            SbManager<SceneCameraRig>.Instance._eventLockTime = float.MinValue;
        }
    }

    /// <summary>
    /// Releases lock on the camera and allows it to transition to the next focus.
    /// </summary>
    public static void ReleaseEventLock()
    {
        if (SbManager<SceneCameraRig>.Instance != null)
        {
            SbManager<SceneCameraRig>.Instance._pendingEventLock = false;
            SbManager<SceneCameraRig>.Instance._eventLockTime = float.MinValue;
        }
    }

    /// <summary>
    /// Method for handling input drag events from a ui.
    /// </summary>
    /// <param name="e">The input data structure.</param>
    public static void OnUiDrag(PointerEventData e)
    {
        if (SbManager<SceneCameraRig>.Instance == null)
            return;

        // Any drag cancels spectate mode. Orbit mode is left as it was.
        SpectateMode = false;

        DireBattleCamera camera = SbManager<SceneCameraRig>.Instance.MyCamera;
        // Example: delta.x of 10 at speed 0.2 adds 2 to OrbitYOffset.
        camera.OrbitYOffset += e.delta.x * SbManager<SceneCameraRig>.Instance.CameraOrbitSpeed;

        // Dragging upward shrinks both scales. Example: delta.y of 10 at 0.01 removes 0.1, with no
        // clamp here.
        float deltaScale = e.delta.y * SbManager<SceneCameraRig>.Instance.CameraZoomSpeed;
        camera.OrbitDistanceScale -= deltaScale;
        camera.OrbitHeightScale -= deltaScale;
    }

    //==========================================================================================
    //
    //  SbManager
    //
    //==========================================================================================

    protected override void OnManagerAwake()
    {
        // Sets the overrides and the forward-rotation flag without setting _orbitMode. The first
        // update clears these overrides unless a mode is on.
        Orbit();
    }

    protected override void OnManagerStart()
    {

    }

    protected override void OnManagerDestroy()
    {

    }

    protected override void OnManagerUpdate()
    {
        // Orbit wins when both modes are set. Neither mode reaches the focus, lock or priority
        // logic below.
        if (_orbitMode)
        {
            Orbit();
            return;
        }
        if (_spectateMode)
        {
            Spectate();
            return;
        }

        MyCamera.OverrideLookAt = null;
        MyCamera.OverrideTarget = null;

        // During a timed lock the camera keeps its current targets, although the overrides above
        // are already cleared.
        if (Time.time < _eventLockTime)
            return;

        // Nothing is applied until SetFocus gives both targets, and a pending lock also waits
        // here.
        if (_orbitTarget == null || _lookAtTarget == null)
            return;

        if (_priorityTarget != null && _priorityLookAt != null)
        {
            if (_priorityTarget != _orbitTarget || _priorityLookAt != _lookAtTarget)
            {
                // Time only accrues while a priority pair exists and differs from the current
                // focus.
                _timeNotWatchingPriority += Time.deltaTime;

                if (_timeNotWatchingPriority >= 4.0f)
                {
                    _orbitTarget = _priorityTarget;
                    _lookAtTarget = _priorityLookAt;
                }
            }
            else
            {
                _timeNotWatchingPriority = 0.0f;
            }
        }

        // One-shot: snaps the yaw to the target's heading and resets both scales to 1.
        if (_forceForwardRotation)
        {
            _forceForwardRotation = false;
            MyCamera.OrbitYOffset = _orbitTarget.transform.eulerAngles.y;
            MyCamera.OrbitDistanceScale = 1.0f;
            MyCamera.OrbitHeightScale = 1.0f;
        }

        MyCamera.OrbitTarget = _orbitTarget.transform;
        MyCamera.LookAtTarget = _lookAtTarget.transform;

        // The timer starts only after this update's targets are applied, so the lock holds on this
        // focus.
        if (_pendingEventLock)
        {
            _pendingEventLock = false;
            _eventLockTime = Time.time + 5.0f;
        }
    }

    /// <summary>
    /// Turning a mode off leaves the overrides in place until the next update clears them.
    /// </summary>
    void InternalSetSpectate(bool value)
    {
        this._spectateMode = value;
        if (value) Spectate();
    }

    void InternalSetOrbit(bool value)
    {
        this._orbitMode = value;
        if (value) Orbit();
    }

    /// <summary>
    /// Picks the spectate position nearest the camera. With an empty array it falls back to
    /// OrbitPosition.
    /// </summary>
    void Spectate()
    {
        GameObject positionTarget = null;
        float closestDistance = float.MaxValue;
        Vector3 pos = MyCamera.transform.position;
        foreach (var spectatePosition in SpectatePositions)
        {
            float dist = Vector3.Distance(pos, spectatePosition.transform.position);
            // The null check makes the first entry always taken, whatever its distance.
            if (positionTarget == null || dist < closestDistance)
            {
                closestDistance = dist;
                positionTarget = spectatePosition;
            }
        }

        MyCamera.TargetFOV = DefaultFOV;
        MyCamera.OverrideLookAt = OrbitFocus.transform;
        MyCamera.OverrideTarget = positionTarget == null ? OrbitPosition.transform : positionTarget.transform;
    }

    void Orbit()
    {
        // The flag is used by the next non-orbit update that passes the lock and target checks.
        _forceForwardRotation = true;
        MyCamera.TargetFOV = DefaultFOV;
        MyCamera.OverrideLookAt = OrbitFocus.transform;
        MyCamera.OverrideTarget = OrbitPosition.transform;
    }
}
