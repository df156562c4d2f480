/*
 * Places, scales and animates one squad's model on the dungeon map. Refresh takes the viewing
 * player and the selected squad, picks a slot on the squad's current node, and shows a coloured
 * ring based on the relationship. It then calls SetVisualState, which grows the scale over several
 * frames and calls DoMove. DoMove detects node changes, walks the model to the edge shared with
 * the previous node and then to its slot, swaps boat and horse models by travel type, and passes
 * the squad's action to DungeonSquadAnimator. RefreshAsNotVisible uses the same path with a
 * fade-out until it can disable the object. SetSquad must run first, because most members read
 * _squad.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;

[DisallowMultipleComponent]
public class DungeonSquadController : SbBehaviour {
    /// <summary>
    /// Sizes for each rank, returned by GetScale. The fade multiplies them, so the model reaches
    /// exactly these sizes only once it has fully faded in.
    /// </summary>
    private static readonly Vector3 MINION_SCALE = new Vector3(0.9f, 0.9f, 0.9f);
    private static readonly Vector3 OFFICER_SCALE = new Vector3(1.0f, 1.0f, 1.0f);
    private static readonly Vector3 LEADER_SCALE = new Vector3(1.25f, 1.25f, 1.25f);
    private static readonly Vector3 DEITY_SCALE = new Vector3(1.6f, 1.6f, 1.6f);
    /// <summary>
    /// Added to the node centre to make a look-at point 7 units along +Z, which gives a squad at
    /// rest a fixed facing.
    /// </summary>
    private static readonly Vector3 IDLE_LOOK_AT_OFFSET = new Vector3(0.0f, 0.0f, 7.0f);

    /// <summary>
    /// _fadeProgress is used as a scale factor and moves by FADE_SPEED per second. Going from 0.1
    /// to 0.99 at 2 per second takes about 0.45 s.
    /// </summary>
    private const float FADE_MIN = 0.1f;
    private const float FADE_MAX = 0.99f;
    private const float FADE_SPEED = 2.0f;

    public DungeonSquadAnimator Animator;
    public GameObject MP_Top;
    public GameObject Collider;
    public SkinnedMeshRenderer SkinnedMesh;
    private PitSquad _squad;
    private GameObject _ringRed;
    private GameObject _ringBlue;
    private GameObject _ringGreen;
    private GameObject _ringYellow;
    /// <summary>
    /// Starting at FADE_MIN means a new model first appears at 10% of its rank size.
    /// </summary>
    private float _fadeProgress = FADE_MIN;
    private Vector3 _currentPositionOffset;
    /// <summary>
    /// Node the model last started moving toward. DoMove compares it with CurrentNode each frame to
    /// detect that the squad has moved.
    /// </summary>
    private DungeonNode _lastNode;
    /// <summary>
    /// Point on the edge between the previous node and the current node. The model walks here
    /// first, then on to its slot.
    /// </summary>
    private Vector3 _moveHalfway;
    private Vector3 _currentNodeCenter;
    private bool _isMoving;
    private bool _useMoveHalfway;
    private PitDungeon _lastDungeon;
    private GameObject _myBoat;
    private GameObject _myHorse;
    private MapTravelType _currentTravelType;

    /// <summary>
    /// Frame number of the last SetVisualState call, which covers both visible and fading
    /// refreshes.
    /// </summary>
    public int LastActiveFrame { get; set; }

    public float MoveSpeed {
        get {
            float baseSpeed = DungeonSquadController.GetBaseMoveSpeed(this._squad);
            // For example, a base of 5 with a travel modifier of 0.5 gives 5 + 5 × 0.5 = 7.5. A
            // modifier of 1 leaves the base unchanged, and a modifier above 1 lowers the speed.
            return baseSpeed + baseSpeed * (1.0f - this._currentTravelType.GetMoveSpeedMod());
        }
    }

    /// <summary>
    /// Where the model comes to rest: the centre of the current node plus the slot offset.
    /// </summary>
    public Vector3 TargetPosition { get { return this._currentNodeCenter + this._currentPositionOffset; } }
    public PitDungeon CurrentDungeon { get { return this._squad.MyDungeon; } }
    public DungeonNode CurrentNode { get { return this._squad.Node; } }
    public Direction LastMoveDirection { get { return this._squad.Client.LastMoveDirection; } set { this._squad.Client.LastMoveDirection = value; } }
    public DungeonNodeClientComponent LastPositionTracker { get { return this._squad.Client.LastPositionTracker; } }
    public FighterAiType AiType { get { return this._squad.AiType; } }
    public PitSquad Squad { get { return this._squad; } }

    /// <summary>
    /// Snaps the model to its target, forgets the last node so the next DoMove treats the node as
    /// newly entered, and releases the squad's slot. It runs from DestroyAll, OnDisable and
    /// OnDestroy, so one teardown can call it more than once.
    /// </summary>
    private void Clear() {
        this.StopMoving();
        this._lastNode = null;
        this.LastMoveDirection = Direction.NULL;
        this.TryClearPositionTracker();
    }
    /// <summary>
    /// Destroys each ring that was created, clears movement and slot state, then destroys the
    /// squad's object.
    /// </summary>
    public void DestroyAll() {
        if (this._ringRed != null) {
            GameObject.Destroy(this._ringRed);
        }
        if (this._ringBlue != null) {
            GameObject.Destroy(this._ringBlue);
        }
        if (this._ringGreen != null) {
            GameObject.Destroy(this._ringGreen);
        }
        if (this._ringYellow != null) {
            GameObject.Destroy(this._ringYellow);
        }

        this.Clear();
        GameObject.Destroy(base.gameObject);
    }
    private void OnDisable() {
        this.Clear();
    }
    private void OnDestroy() {
        this.Clear();
    }

    public void SetSquad(PitSquad squad) {
        this._squad = squad;
    }
    /// <summary>
    /// Releases this squad's slot from whichever node tracker last recorded it.
    /// </summary>
    private void TryClearPositionTracker() {
        if (this._squad.Client.LastPositionTracker != null) {
            this._squad.Client.LastPositionTracker.ClearPosition(this._squad);
        }
    }
    public void Refresh(PitPlayer myPlayer, PitSquad selectedSquad, bool snapToLocation)
    {
        int position;
        // The selected squad takes slot 0 when the node has a relic and slot 1 when it doesn't. It
        // is not registered with the node's tracker, and any earlier registration is cleared.
        if (this._squad == selectedSquad) {
            position = CurrentNode.Relic == null ? 1 : 0;
            this.TryClearPositionTracker();
        }
        else if (this.LastPositionTracker == null || this.LastPositionTracker.Node != this.CurrentNode) {
            position = this.CurrentNode.Client.GetNextOpenPosition(this._squad.Player == myPlayer);
            // If the slot index is past the SquadPositions table, this call changes nothing and
            // the model keeps its previous state.
            if (position >= DungeonMath.SquadPositions.Length) {
                //Too many squads here
                return;
            }

            // The old registration is cleared before SetPosition so that the squad never holds
            // slots on two nodes.
            this.TryClearPositionTracker();
            this.CurrentNode.Client.SetPosition(this._squad, position);
        }
        else if (!this.LastPositionTracker.TryGetPosition(this._squad, out position)) {
            Debug.LogError("DungeonSquadController.Refresh " + this._squad + " LastPositionTracker doesn\'t have my position");
            return;
        }
        else if (this._squad.Player == myPlayer && position > 5) {
            int newOpenPosition = CurrentNode.Client.GetNextOpenPosition(true);
            if (newOpenPosition <= 5 && newOpenPosition != position) {
                this.TryClearPositionTracker();
                CurrentNode.Client.SetPosition(this._squad, newOpenPosition);
                position = newOpenPosition;
            }
        }

        this.SetVisualState(DungeonSquadController.GetScale(this.AiType), DungeonMath.SquadPositions[position], true, snapToLocation);
        // Ring colours are checked in order: own squad green, friend blue, AI red, other player
        // yellow. The first match wins, so a friendly AI squad gets blue.
        if (this._squad.Player == myPlayer) {
            this.SetHighlightSelf();
        }
        else  if (this._squad.IsFriend(myPlayer)) {
            this.SetHighlightFriend();
        }
        else if (this._squad.IsAI) {
            this.SetHighlightEnemyNpc();
        }
        else {
            this.SetHighlightEnemyPlayer();
        }
    }
    public void RefreshAsNotVisible(bool snapToLocation)
    {
        // The object is disabled only after it has no node, has stopped moving and has shrunk to
        // the minimum fade.
        if (this._lastNode == null && this._isMoving == false && this._fadeProgress <= FADE_MIN) {
            this.Disable();
            return;
        }

        // While moving, the offset becomes zero and fade-in stays on, so the model keeps walking
        // at full size toward the node centre. Otherwise it fades out in place at its last slot.
        if (this._isMoving) {
            this.SetVisualState(DungeonSquadController.GetScale(this.AiType), Vector3.zero, true, snapToLocation);
        }
        else {
            this.SetVisualState(DungeonSquadController.GetScale(this.AiType), this._currentPositionOffset, false, snapToLocation);
        }
    }

    /// <summary>
    /// Scale is set before progress changes, so the scale is one frame behind progress. For
    /// example, at 60 fps fade-in goes 0.1, 0.133, 0.167 and so on, until progress reaches at least
    /// 0.99, when it snaps to exactly 1 and full size.
    /// </summary>
    private void SetVisualState(Vector3 targetScale, Vector3 offset, bool fadeIn, bool snapToLocation)
    {
        this.Enable();
        this.LastActiveFrame = Time.frameCount;
        this._currentPositionOffset = offset;
        if (fadeIn) {
            // Fade-out leaves progress at 0, so fade-in first lifts it back to the minimum.
            if (this._fadeProgress < FADE_MIN) {
                this._fadeProgress = FADE_MIN;
            }

            if (this._fadeProgress < FADE_MAX) {
                base.transform.localScale = targetScale * this._fadeProgress;
                this._fadeProgress += Time.deltaTime * FADE_SPEED;
            }
            else {
                this._fadeProgress = 1.0f;
                base.transform.localScale = targetScale;
            }
        }
        else if (this._fadeProgress > FADE_MIN) {
            base.transform.localScale = targetScale * this._fadeProgress;
            this._fadeProgress -= Time.deltaTime * FADE_SPEED;
        }
        else {
            this._fadeProgress = 0.0f;
            base.transform.localScale = targetScale * FADE_MIN;
        }

        this.DoMove(snapToLocation);
    }
    /// <summary>
    /// Applies the value to every ring that has been created, visible or not, so the sizing for a
    /// boat or horse still holds after the ring colour changes.
    /// </summary>
    private void SetHighlightRingScale(Vector3 value) {
        if (this._ringRed != null) {
            this._ringRed.transform.localScale = value;
        }
        if (this._ringBlue != null) {
            this._ringBlue.transform.localScale = value;
        }
        if (this._ringGreen != null) {
            this._ringGreen.transform.localScale = value;
        }
        if (this._ringYellow != null) {
            this._ringYellow.transform.localScale = value;
        }
    }
    private void SetHighlightRingOffset(Vector3 value) {
        if (this._ringRed != null) {
            this._ringRed.transform.localPosition = value;
        }
        if (this._ringBlue != null) {
            this._ringBlue.transform.localPosition = value;
        }
        if (this._ringGreen != null) {
            this._ringGreen.transform.localPosition = value;
        }
        if (this._ringYellow != null) {
            this._ringYellow.transform.localPosition = value;
        }
    }
    /// <summary>
    /// Water travel shows the boat, Road travel shows the horse, and any other type shows neither.
    /// </summary>
    private void SetVehicle() {
        this.SetVehicle(this._currentTravelType == MapTravelType.Water, this._currentTravelType == MapTravelType.Road);
    }
    /// <summary>
    /// Each vehicle model is created once, on first need, under the skinned mesh, and after that is
    /// only switched on or off. If neither vehicle is shown, the rings go back to unit scale and
    /// zero offset.
    /// </summary>
    private void SetVehicle(bool boat, bool horse) {
        DireDungeonPrefabManager dungeonPrefabManager = DireDungeonPrefabManager.Instance;
        if (boat) {
            // The boat takes priority, so clearing the horse flag means the two never show at
            // once.
            horse = false;
            this.SetHighlightRingScale(dungeonPrefabManager.SquadBoatHighlightRingScale);
            this.SetHighlightRingOffset(dungeonPrefabManager.SquadBoatHighlightRingOffset);
            if (this._myBoat == null) {
                GameObject boatPrefab = dungeonPrefabManager.SquadBoatPrefab;
                this._myBoat = GameObject.Instantiate(boatPrefab);
                this._myBoat.transform.SetParent(this.SkinnedMesh.transform, false);
            }

            if (!this._myBoat.activeSelf) {
                this._myBoat.SetActive(true);
            }
        }
        else if (this._myBoat != null && this._myBoat.activeSelf) {
            this._myBoat.SetActive(false);
        }

        if (horse) {
            this.SetHighlightRingScale(dungeonPrefabManager.SquadHorseHighlightRingScale);
            this.SetHighlightRingOffset(dungeonPrefabManager.SquadHorseHighlightRingOffset);
            if (this._myHorse == null) {
                GameObject horsePrefab = dungeonPrefabManager.SquadHorsePrefab;
                this._myHorse = GameObject.Instantiate(horsePrefab);
                this._myHorse.transform.SetParent(this.SkinnedMesh.transform, false);
            }

            if (!this._myHorse.activeSelf) {
                this._myHorse.SetActive(true);
            }
        }
        else if (this._myHorse != null && this._myHorse.activeSelf) {
            this._myHorse.SetActive(false);
        }

        if (!boat && !horse) {
            this.SetHighlightRingScale(Vector3.one);
            this.SetHighlightRingOffset(Vector3.zero);
        }
    }

    private void StartMoving(DungeonNode lastNode, DungeonNode currentNode)
    {
        Direction neighborDirection;
        // If the previous node is missing, it is rebuilt from the stored direction. For example,
        // after a move East, lastNode becomes the West neighbour of currentNode. The direction is
        // then cleared so it is used only once.
        if (lastNode == null && this.LastMoveDirection != Direction.NULL && currentNode != null) {
            Direction inverseLastMoveDirection = this.LastMoveDirection.Inverse();
            lastNode = currentNode.GetGridNeighbor(inverseLastMoveDirection);
            this.LastMoveDirection = Direction.NULL;
        }
        if (lastNode != null) {
            if (currentNode == null  &&  this.LastMoveDirection != Direction.NULL) {
                currentNode = lastNode.GetGridNeighbor(this.LastMoveDirection);
                this.LastMoveDirection = Direction.NULL;
            }

            // The centre is first taken from the previous node so the halfway point can be
            // computed from it. If the nodes are not neighbours, GetNeighborDirection gives NULL
            // and the model walks straight to its target.
            this._currentNodeCenter = DungeonMath.GetNodePosition(lastNode, 0.08f);
            if (currentNode != null) {
                neighborDirection = lastNode.GetNeighborDirection(currentNode);
                if (neighborDirection != Direction.NULL) {
                    this._useMoveHalfway = true;
                    this._moveHalfway = this._currentNodeCenter + DungeonMath.GetNodeEdge(neighborDirection);
                }
                else {
                    this._useMoveHalfway = false;
                }
            }
            else {
                this._useMoveHalfway = false;
            }
        }
        if (currentNode != null) {
            // The current node's centre replaces the previous node's centre, so TargetPosition
            // always refers to the node the squad is on.
            this._currentNodeCenter = DungeonMath.GetNodePosition(currentNode, 0.08f);
            if (lastNode == null) {
                this._useMoveHalfway = false;
            }
        }

        // A move starts only when both ends are known. Otherwise StopMoving snaps the model to its
        // target.
        if (lastNode != null  &&  currentNode != null) {
            this._isMoving = true;
        }
        else {
            this.StopMoving();
        }
    }
    private void StopMoving() {
        base.transform.position = this.TargetPosition;
        this._isMoving = false;
    }
    private void DoMove(bool snapToLocation)
    {
        // StartMoving runs once per node change and sees the previous node, because _lastNode is
        // updated after the call. The travel type is taken from the new node, and is kept
        // unchanged when the squad has no node.
        if (this._lastNode != this.CurrentNode) {
            this.StartMoving(this._lastNode, this.CurrentNode);
            this._lastNode = this.CurrentNode;
            if (this._lastNode != null) {
                this._currentTravelType = this._lastNode.TravelType;
            }
        }
        // When snapping or switching dungeon, the model teleports and skips the halfway leg, so it
        // never walks between dungeons.
        if (snapToLocation || this._lastDungeon != this.CurrentDungeon) {
            this._lastDungeon = this.CurrentDungeon;
            this.StopMoving();
            this._useMoveHalfway = false;
        }
        if (this._useMoveHalfway) {
            float MoveHalfwayDistance = Vector3.Distance(base.transform.position, this._moveHalfway);
            // Distances between 0.1 and 30 are walked at MoveSpeed units per second, which is
            // about 0.083 units per frame at speed 5 and 60 fps. At 0.1 or less the model counts
            // as arrived, and at 30 or more it jumps straight to the point.
            if (MoveHalfwayDistance > 0.1f && MoveHalfwayDistance < 30.0f) {
                this._isMoving = true;
                base.transform.position = Vector3.MoveTowards(base.transform.position, this._moveHalfway, Time.deltaTime * this.MoveSpeed);
                base.transform.LookAt(this._moveHalfway);
                this.Animator.DoWalking();
                return;
            }

            // On reaching the edge, the vehicle is updated, so the boat or horse changes at the
            // node boundary rather than when the node changes.
            base.transform.position = this._moveHalfway;
            this._useMoveHalfway = false;
            this.SetVehicle();
        }

        Vector3 targetPosition = this.TargetPosition;
        float TargetPositionDistance = Vector3.Distance(base.transform.position, targetPosition);
        if (TargetPositionDistance > 0.1f && TargetPositionDistance < 30.0f) {
            this._isMoving = true;
            base.transform.position = Vector3.MoveTowards(base.transform.position, targetPosition, Time.deltaTime * this.MoveSpeed);
            base.transform.LookAt(targetPosition);
            this.Animator.DoWalking();
            return;
        }

        // The model is at rest, so the vehicle is confirmed and the model is fixed to its slot.
        this.SetVehicle();
        base.transform.position = targetPosition;
        this._isMoving = false;
        SquadAction currentAction = this._squad.State.Action;
        // A squad still in a moving action faces the neighbour in that direction, or the fixed
        // idle point if there is no such neighbour. A squad in any other action faces the idle
        // point and forgets its last move direction.
        if (currentAction.IsMoving()) {
            DungeonNode target = this._lastNode == null ? null : this._lastNode.GetGridNeighbor(currentAction.GetDirection());
            if (target == null) {
                base.transform.LookAt(this._currentNodeCenter + DungeonSquadController.IDLE_LOOK_AT_OFFSET);
            }
            else {
                base.transform.LookAt(DungeonMath.GetNodePosition(target.X, target.Y, 0.08f));
            }
        }
        else {
            base.transform.LookAt(this._currentNodeCenter + DungeonSquadController.IDLE_LOOK_AT_OFFSET);
            this._squad.Client.LastMoveDirection = Direction.NULL;
        }

        // The squad's own action reaches the animator only once the model is at rest. While
        // travelling, DoWalking is used instead.
        this.Animator.Set(currentAction);
    }
    /// <summary>
    /// Each highlight method creates its ring on first use, keeping the prefab's local transform
    /// under this object. It then hides the other three rings and shows its own.
    /// </summary>
    private void SetHighlightSelf() {
        if (this._ringGreen == null) {
            this._ringGreen = GameObject.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingGreen);
            this._ringGreen.transform.SetParent(base.transform, false);
        }

        SbBehaviour.Disable(this._ringRed);
        SbBehaviour.Disable(this._ringBlue);
        SbBehaviour.Disable(this._ringYellow);
        SbBehaviour.Enable(this._ringGreen, false);
    }
    private void SetHighlightFriend() {
        if (this._ringBlue == null) {
            this._ringBlue = GameObject.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingBlue);
            this._ringBlue.transform.SetParent(base.transform, false);
        }

        SbBehaviour.Disable(this._ringRed);
        SbBehaviour.Disable(this._ringGreen);
        SbBehaviour.Disable(this._ringYellow);
        SbBehaviour.Enable(this._ringBlue, false);
    }
    private void SetHighlightEnemyNpc() {
        if (this._ringRed == null) {
            this._ringRed = GameObject.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingRed);
            this._ringRed.transform.SetParent(base.transform, false);
        }

        SbBehaviour.Disable(this._ringBlue);
        SbBehaviour.Disable(this._ringGreen);
        SbBehaviour.Disable(this._ringYellow);
        SbBehaviour.Enable(this._ringRed, false);
    }
    private void SetHighlightEnemyPlayer() {
        if (this._ringYellow == null) {
            this._ringYellow = GameObject.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingYellow);
            this._ringYellow.transform.SetParent(base.transform, false);
        }

        SbBehaviour.Disable(this._ringBlue);
        SbBehaviour.Disable(this._ringGreen);
        SbBehaviour.Disable(this._ringRed);
        SbBehaviour.Enable(this._ringYellow, false);
    }
    /// <summary>
    /// Squads of a staff member move at 15. All other squads move at 5, including those with no
    /// squad or no player.
    /// </summary>
    private static float GetBaseMoveSpeed(PitSquad squad) {
        if (squad == null  ||  squad.Player == null) {
            return 5.0f;
        }

        if (squad.Player.StaffMember){
            return 15.0f;
        }

        return 5.0f;
    }
    private static Vector3 GetScale(FighterAiType ai)
    {
        switch (ai)
        {
            case FighterAiType.Minion:
                return MINION_SCALE;

            case FighterAiType.Officer:
                return OFFICER_SCALE;

            case FighterAiType.Leader:
                return LEADER_SCALE;

            case FighterAiType.Deity:
                return DEITY_SCALE;

            case FighterAiType.NULL:
                return Vector3.one;
        }
        // Any rank not listed gets unit scale, the same as NULL.
        return Vector3.one;
    }
}
