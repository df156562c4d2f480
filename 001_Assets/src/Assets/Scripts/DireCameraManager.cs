using System.Collections.Generic;
using UnityEngine;
using Brarator.Unity;
using NUtility.Shared;
using UnityEngine.EventSystems;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Battles;
using ThePit.Logic.Players;

public class DireCameraManager : SbManager<DireCameraManager>
{
    private static BattleModeCameraBehavior _battleModeBehavior;
    public static BattleModeCameraBehavior BattleModeBehavior
    {
        get { return _battleModeBehavior; }
        set
        {
            if (_battleModeBehavior == value)
                return;

            _battleModeBehavior = value;

            if (_battleModeBehavior == BattleModeCameraBehavior.Snap && Instance != null)
                Instance.BattleModeSnapFocus();
        }
    }


    #region Battle Properties

    // Default values, for Snap behavior simply don't set these props

    // What is the camera orbiting around
    private GameObject _battleOrbitTarget;
    // Where is the camera looking towards
    private GameObject _battleLookAtTarget;
    // What is the camera orbiting around / where is the camera looking, that takes priority over all other targets.
    private GameObject _battlePriorityTarget;
    // Where is the camera looking towards, that takes priority over all other targets.
    private GameObject _battlePriorityLookAt;
    // If true, then on camera snap, OrbitYOffset will be set to the orbit target's Y rotation.
    private bool _battleForceRotation;

    // If enough time passes looking at a non-priority target with a priority target available, then shift the camera priority.
    private float _battleTimeNotWatchingPriority;

    void UpdateBattleMode()
    {
        if (BattleModeBehavior == BattleModeCameraBehavior.Spectate)
        {
            BattleModeSpectate();
            return;
        }

        BattleCamera.OverrideLookAt = null;
        BattleCamera.OverrideTarget = null;

        if (_battleOrbitTarget == null || _battleLookAtTarget == null)
            return; // No battle is occurring.

        if (_battlePriorityTarget != null && _battlePriorityLookAt != null)
        {
            if (_battlePriorityTarget != _battleOrbitTarget || _battlePriorityLookAt != _battleLookAtTarget)
            {
                _battleTimeNotWatchingPriority += Time.deltaTime;

                if (_battleTimeNotWatchingPriority >= 4.0f)
                {
                    _battleOrbitTarget = _battlePriorityTarget;
                    _battleLookAtTarget = _battlePriorityLookAt;
                }
            }
            else
            {
                _battleTimeNotWatchingPriority = 0;
            }
        }

        if (_battleForceRotation)
        {
            _battleForceRotation = false;

            BattleCamera.OrbitYOffset = _battleOrbitTarget.transform.eulerAngles.y;
            BattleCamera.OrbitDistanceScale = 1.0f;
            BattleCamera.OrbitHeightScale = 1.0f;
        }

        BattleCamera.OrbitTarget = _battleOrbitTarget.transform;
        BattleCamera.LookAtTarget = _battleLookAtTarget.transform;
    }

    void BattleModeSnapFocus()
    {
        var battle = ClientManager.Battle;
        if (battle == null || battle.ActiveFighter == null)
            return;

        var player = ClientManager.MyPlayer;
        if (player == null)
            return;

        // If snap behavior and it is our turn, then snap the camera to face the battle grid.
        if (battle.ActiveFighter.Player != player)
            return;

        _battleForceRotation = BattleModeBehavior == BattleModeCameraBehavior.Snap;
    }

    public DireBattleCamera BattleCamera;

    [Header("Additional Cameras")]
    public Camera DungeonCamera;
    public Camera PodiumCamera;
    public Camera PortraitCamera;

    [Header("Spectator Mode")]
    public GameObject[] SpectatePositions;
    public GameObject OrbitFocus;
    public float DefaultFOV = 60.0f;
    public float ZoomInFOV = 40.0f;

    /// <summary>
    /// Move the camera to an appropriate location, given the battle's state.
    /// </summary>
    void BattleModeSpectate()
    {
        // Pick whichever camera position is closest.
        GameObject nearestCamera = null;
        float nearestDistance = float.MaxValue;
        var pos = BattleCamera.transform.position;

        foreach (var go in SpectatePositions)
        {
            var distance = Vector3.Distance(pos, go.transform.position);

            if (nearestCamera == null || distance < nearestDistance)
            {
                nearestCamera = go;
                nearestDistance = distance;
            }
        }

        BattleCamera.TargetFOV = DefaultFOV;
        BattleCamera.OverrideLookAt = OrbitFocus.transform;
        BattleCamera.OverrideTarget = nearestCamera == null ? OrbitFocus.transform : nearestCamera.transform;
    }

    public static void SetBattleModeFocus(
        GameObject orbitTarget, 
        GameObject lookAtTarget, 
        bool forceForwardRotation = false,
        bool zoomFOV = false,
        bool isPriority = false)
    {
        if (Instance == null)
            return;

        var isSnap = BattleModeBehavior == BattleModeCameraBehavior.Snap;
        var forceForward = forceForwardRotation && isSnap;

        Instance._battleForceRotation = forceForward;
        Instance._battleOrbitTarget = orbitTarget;
        Instance._battleLookAtTarget = lookAtTarget;
        Instance._battleTimeNotWatchingPriority = 0;

        Instance.BattleCamera.TargetFOV = isSnap && zoomFOV ? Instance.ZoomInFOV : Instance.DefaultFOV;

        if (isPriority)
        {
            Instance._battlePriorityTarget = orbitTarget;
            Instance._battlePriorityLookAt = lookAtTarget;
        }
    }

    static void OnUiDragBattle(PointerEventData e)
    {
        if (BattleModeBehavior == BattleModeCameraBehavior.Spectate)
            BattleModeBehavior = BattleModeCameraBehavior.Snap;

        var cam = Instance.BattleCamera;
        cam.OrbitYOffset += e.delta.x * 0.2f;

        var zoom = e.delta.y * 0.01f;
        cam.OrbitDistanceScale -= zoom;
        cam.OrbitHeightScale -= zoom;
    }

    static void OnUiClickBattle(PointerEventData e)
    {
        var battleHud = PanelManager.GetPanel<BattleHudPanel>();
        if (battleHud == null)
            return;

        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.MaxValue, UiManager.LAYER_MASK_BattleGrid))
        {
            battleHud.OnBattleGridSelected(hit.transform.gameObject);
            return;
        }
    }
    #endregion

    #region Dungeon Properties

    // Move the camera back after 2.5 seconds of inactivity. If less than Time.time, then we are allowed to move the camera.
    static float _dungeonSnapbackTime;

    // Out of the four corners, these determine the dungeon's height.
    // These defaults should fit a 15x15 dungeon
    static float _dungeonCamHeight = 28.0f;
    static bool _dungeonZoomIn, _dungeonZoomOut;

    // The position to move the camera towards in a dungeon.
    static Vector3 _dungeonTargetLookAt;
    // The actual looking at position during a lerp.
    static Vector3 _dungeonCurrentLookAt;

    static bool _forceSnapback;

    PitSquad _lastSquad;

    DungeonNode _lastNode;

    #endregion

    #region Dungeon Methods

    void UpdateDungeonMode()
    {
        var player = ClientManager.MyPlayer;
        if (player == null)
            return;

        // Get the dungeon hud. If there isn't one, pause.
        var dungeonHud = PanelManager.GetPanel<DungeonHudPanel>();
        var topPanel = SbManager<PanelManager>.Instance.GetTopPanel(false);
        var pauseForHud = dungeonHud != null && topPanel != dungeonHud;

        if (pauseForHud)
        {
            DelayDungeonSnapback();
        }
        else
        {
            var dScroll = Input.GetAxis("Mouse ScrollWheel");
            if (!dScroll.IsNearZero() && new Rect(0, 0, Screen.width, Screen.height).Contains(Input.mousePosition))
            {
                // It's a significant change and the mouse is within bounds.
                _dungeonCamHeight -= (dScroll * 40.0f);

                DelayDungeonSnapback();
            }

            if (Input.touchCount == 2)
            {
                // Store both touches.
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                _dungeonCamHeight += (deltaMagnitudeDiff * 0.7f);

                DelayDungeonSnapback();
            }
        }

        // Zoom travel.
        if (_dungeonZoomIn)
            _dungeonCamHeight -= (60.0f * Time.deltaTime);
        else if (_dungeonZoomOut)
            _dungeonCamHeight += (60.0f * Time.deltaTime);

        // Enforce bounds on the height of the camera.
        if (_dungeonCamHeight < 5.0f)
            _dungeonCamHeight = 5.0f;
        else if (_dungeonCamHeight > 100.0f)
            _dungeonCamHeight = 100.0f;

        var sqSelected = DireDungeonManager.GetSelectedSquadController();
        if (sqSelected == null || !sqSelected.gameObject.activeSelf)
            return;

        var squad = sqSelected.Squad;
        if (squad == null)
            return;

        var node = squad.Node;
        if (node == null)
            return;

        var clickHeld = Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
        var doSnapback = _forceSnapback || (player.Settings.DungeonCameraSnapback && Time.time >= _dungeonSnapbackTime && !clickHeld);

        // Since we aren't tracking the position of our squad, refresh the target lookat so we continue to track them.
        if (doSnapback
            || _lastSquad == null
            || _lastNode == null
            || _lastSquad != squad
            || _lastNode.Dungeon != node.Dungeon
            || System.Math.Abs(node.X - _lastNode.X) >= 2
            || System.Math.Abs(node.Y - _lastNode.Y) >= 2)
        {
            _dungeonTargetLookAt = sqSelected.gameObject.transform.position;
        }

        this._lastNode = node;
        this._lastSquad = squad;

        if (_dungeonTargetLookAt.x < -175.0f)
            _dungeonTargetLookAt.x = -175.0f;
        else if (_dungeonTargetLookAt.x > 15.0f)
            _dungeonTargetLookAt.x = 15.0f;
        if (_dungeonTargetLookAt.z < -175.0f)
            _dungeonTargetLookAt.z = -175.0f;
        else if (_dungeonTargetLookAt.z > 15.0f)
            _dungeonTargetLookAt.z = 15.0f;

        var xform = this.DungeonCamera.transform;
        var targetPos = _dungeonTargetLookAt;
        targetPos.y += _dungeonCamHeight;
        targetPos.z += (_dungeonCamHeight * 1.25f);

        if (_forceSnapback || Vector3.Distance(xform.position, targetPos) < 0.01f)
            xform.position = targetPos;
        else
            xform.position = Vector3.Lerp(xform.position, targetPos, Time.deltaTime * 2.0f);

        if (_forceSnapback || Vector3.Distance(_dungeonCurrentLookAt, _dungeonTargetLookAt) < 0.01f)
            _dungeonCurrentLookAt = _dungeonTargetLookAt;
        else
            _dungeonCurrentLookAt = Vector3.Lerp(_dungeonCurrentLookAt, _dungeonTargetLookAt, Time.deltaTime * 2.5f);

        xform.LookAt(_dungeonCurrentLookAt);

        _forceSnapback = false;
    }

    static void OnUiDragDungeon(PointerEventData e)
    {
        DelayDungeonSnapback();

        _dungeonTargetLookAt.x += e.delta.x * 0.1f;
        _dungeonTargetLookAt.z += e.delta.y * 0.1f;
    }

    public static void DungeonStopZoom()
    {
        DelayDungeonSnapback();
        _dungeonZoomIn = false;
        _dungeonZoomOut = false;
    }

    public static void DungeonZoomIn()
    {
        DelayDungeonSnapback();
        _dungeonZoomIn = true;
        _dungeonZoomOut = false;
    }

    public static void DungeonZoomOut()
    {
        DelayDungeonSnapback();
        _dungeonZoomIn = false;
        _dungeonZoomOut = true;
    }

    static void OnUiClickDungeon(PointerEventData e)
    {
        var dungeonManager = DireDungeonManager.Instance;
        if (dungeonManager == null)
            return;

        DungeonStopZoom();

        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 120.0f, UiManager.LAYER_MASK_Characters))
        {
            if (DireDungeonManager.Instance.OnDungeonSquadSelected(hit.transform.gameObject))
            {
                // If we hit a squad, then don't worry about the node.
                return;
            }
        }

        if (Physics.Raycast(ray, out hit, float.MaxValue, UiManager.LAYER_MASK_DungeonNodes))
        {
            dungeonManager.OnDungeonGridSelected(hit.transform.gameObject, e.button);
            return;
        }
    }

    public static void DelayDungeonSnapback()
    { 
        _dungeonSnapbackTime = Time.time + 2.5f;
    }
    
    public static void ForceDungeonSnapback()
    {
        _dungeonSnapbackTime = float.MinValue;
        _forceSnapback = true;
    }

    #endregion

    #region Edit Fighter Methods

    void UpdateEditFighterMode()
    {
        // Update camera position to site the podium.
        var panel = PanelManager.GetPanel<EditFighterHudPanel>();
        if (panel == null)
            return;

        var fighterController = panel.ActiveFighterController;
        if (fighterController == null)
            return;

        var headTop = fighterController.MP_HeadTop.transform.position;
        var lookAt = fighterController.MP_PortraitLookAt.transform.position;

        // We have to offset the camera by the portrait camera offset, because the pedestal model will never be offset.
        // We have to assume the fighter is in the correct X,Z coords for the podium.

        // Account for orthographic camera offset.
        headTop.z = lookAt.z;
        headTop.y -= PortraitCamera.orthographicSize;

        var cameraXForm = PodiumCamera.transform;
        var targetCamPos = new Vector3(
            headTop.x + _editFighterXOffset, 
            1 + headTop.y + _editFighterYOffset, 
            2 + headTop.z);

        cameraXForm.position = Vector3.Lerp(cameraXForm.position, targetCamPos, Time.deltaTime * 2.0f);

        _editFighterLookAt = Vector3.Lerp(_editFighterLookAt, headTop, Time.deltaTime * 1.5f);

        cameraXForm.LookAt(_editFighterLookAt);
    }

    static Vector3 _editFighterLookAt;
    static float _editFighterXOffset, _editFighterYOffset;

    static void OnUiDragEditFighter(PointerEventData e)
    {
        var targetX = _editFighterXOffset - e.delta.x * 0.02f;
        var targetY = _editFighterYOffset - e.delta.y * 0.02f;

        // Clamp to max dist for X.
        if (targetX >= 5.0f)
            _editFighterXOffset = 5.0f;
        else if (targetX <= -5.0f)
            _editFighterXOffset = -5.0f;
        else
            _editFighterXOffset = targetX;

        // Clamp to min / max for Y.
        if (targetY >= 0.5f)
            _editFighterYOffset = 0.5f;
        else if (targetY <= -2.5f)
            _editFighterYOffset = -2.5f;
        else
            _editFighterYOffset = targetY;
    }

    static void OnUiClickEditFighter(PointerEventData e)
    {
    }

    #endregion

    protected override void OnManagerAwake()
    {

    }

    protected override void OnManagerStart()
    {

    }

    protected override void OnManagerDestroy()
    {

    }

    protected override void OnManagerUpdate()
    {

    }

    void LateUpdate()
    {
        if (UiManager.IsLoadPending)
            return;

        switch (UiManager.Mode)
        {
            default:
                // Always render something.
                EnableCamera(DungeonCamera.gameObject);
                break;
            case ClientGameMode.Dungeon:
                EnableCamera(DungeonCamera.gameObject);
                UpdateDungeonMode();
                break;

            case ClientGameMode.EditFighter:
                EnableCamera(PodiumCamera.gameObject);
                UpdateEditFighterMode();
                break;

            case ClientGameMode.Battle:
                EnableCamera(BattleCamera.gameObject);
                UpdateBattleMode();
                break;
        }
    }

    void EnableCamera(GameObject cameraGameObject)
    {
        SbBehaviour.SetEnabled(this.DungeonCamera.gameObject, this.DungeonCamera.gameObject == cameraGameObject);
        SbBehaviour.SetEnabled(this.PodiumCamera.gameObject, this.PodiumCamera.gameObject == cameraGameObject);
        SbBehaviour.SetEnabled(this.BattleCamera.gameObject, this.BattleCamera.gameObject == cameraGameObject);
    }

    public static IEnumerable<Camera> GetAllCameras()
    {
        if (Instance == null)
            yield break;

        yield return Instance.DungeonCamera;
        yield return Instance.PodiumCamera;
        yield return Instance.PortraitCamera;
    }

    public static void OnUiDrag(PointerEventData e)
    {
        if (Instance == null)
            return;

        switch (UiManager.Mode)
        {
            case ClientGameMode.Dungeon:
                OnUiDragDungeon(e);
                break;
            case ClientGameMode.EditFighter:
                OnUiDragEditFighter(e);
                break;
            case ClientGameMode.Battle:
                OnUiDragBattle(e);
                break;
        }
    }

    public static void OnUiClick(PointerEventData e)
    {
        if (e.dragging)
            return;

        if (Instance == null)
            return;

        switch (UiManager.Mode)
        {
            case ClientGameMode.Dungeon:
                OnUiClickDungeon(e);
                break;
            case ClientGameMode.EditFighter:
                OnUiClickEditFighter(e);
                break;
            case ClientGameMode.Battle:
                OnUiClickBattle(e);
                break;
        }
    }
}
