/*
 * Previews a character prefab walking, running or turning so its animation speeds can be tuned in
 * play mode. Whenever Prefab changes, Update rebuilds the instance and copies that animator's
 * speeds into this component's fields. Once a second, ApplyMode pushes the fields back to the
 * instance's animator, plays the clip for Mode, and drives TranslateOverTime to move or rotate
 * this object to match. Ticking SaveToPrefab writes the current speeds onto the prefab's animator.
 * The main camera sits at a side or front marker and looks at the character.
 */
using UnityEngine;
using Brarator.Unity.Utilities;

public class WalkAnimationTester : MonoBehaviour {
	public WalkAnimationMode Mode;
	public PitCharacter Prefab;

	public float AnimationRunForwardSpeed;
	public float AnimationWalkForwardSpeed;
	public float AnimationWalkBackwardSpeed;
	public float AnimationWalkLeftSpeed;
	public float AnimationWalkRightSpeed;
	public float AnimationTurnSpeed;

	public GameObject CameraRight;
	public GameObject CameraFront;

	public bool SaveToPrefab;



	TranslateOverTime _tot;

	PitCharacter _lastPrefab;
	PitCharacter _instance;
	PitCharacterAnimator _animator;

	float _nextAnimationApply;
	WalkAnimationMode _lastMode;


	void Awake() {
		// Added with moving and rotating switched off, and ApplyMode later turns on whichever one
		// the mode needs.
		_tot = gameObject.AddComponent<TranslateOverTime>();
		_tot.Move = false;
		_tot.Rotate = false;
	}

	/// <summary>
	/// Resets Mode and SaveToPrefab so a newly chosen prefab starts walking forward from the origin
	/// without being saved over. It then replaces any previous instance and seeds the speed fields
	/// from the new animator, so tuning starts from that prefab's own values.
	/// </summary>
	void Setup() {
		ResetPosition();
		Mode = WalkAnimationMode.Forward;
		SaveToPrefab = false;

		if(_instance != null) {
			Object.Destroy(_instance.gameObject);
		}

		_lastPrefab = Prefab;
		_instance = Object.Instantiate(Prefab);
		_instance.transform.SetParent(transform, false);
		_animator = _instance.Animator;

		AnimationRunForwardSpeed = _animator.AnimationRunForwardSpeed;
		AnimationWalkForwardSpeed = _animator.AnimationWalkForwardSpeed;
		AnimationWalkBackwardSpeed = _animator.AnimationWalkBackwardSpeed;
		AnimationWalkLeftSpeed = _animator.AnimationWalkLeftSpeed;
		AnimationWalkRightSpeed = _animator.AnimationWalkRightSpeed;
		AnimationTurnSpeed = _animator.AnimationTurnSpeed;
	}
	void Update() {
		if(Prefab == null) return;

		// _lastPrefab starts null, so the first frame with a Prefab also runs Setup.
		if(_lastPrefab != Prefab) {
			Setup();
		}

		TrySave();

		// _nextAnimationApply starts at zero, so the mode is applied on the first frame and then
		// at most once per second, picking up any edited speeds.
		if(_nextAnimationApply <= Time.time) {
			_nextAnimationApply = Time.time + 1.0f; // One second
			ApplyMode();
		}
		SetCamera();
	}

	void TrySave() {
		if(SaveToPrefab == false) return;

		// Cleared first so each tick of the checkbox saves once.
		SaveToPrefab = false;
		// find the animation component in charge of the bundle
		var animator = Prefab.GetComponentInChildren<PitCharacterAnimator>();
		Apply(animator, this);
	}

	void ResetPosition() {
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}

	void ApplyMode() {
		// Changing Mode returns this object to the origin so each mode starts from the same spot.
		if(_lastMode != Mode) {
			_lastMode = Mode;
			ResetPosition();
		}

		Apply(_animator, this);

		// to stop we just don't assign now
		switch(Mode) {
			case WalkAnimationMode.Forward:
				_animator.DoMoveForward(1f);
				_tot.MoveSpeed = 3f;
				_tot.Rotate = false;
				_tot.Move = true;
				_tot.MoveDirection = Vector3.forward;
				return;
			case WalkAnimationMode.Backward:
				_animator.DoMoveBackward(1f);
				_tot.MoveSpeed = 3f;
				_tot.Rotate = false;
				_tot.Move = true;
				_tot.MoveDirection = Vector3.back;
				return;
			case WalkAnimationMode.Left:
				_animator.DoMoveLeft(1f);
				_tot.MoveSpeed = 3f;
				_tot.Rotate = false;
				_tot.Move = true;
				_tot.MoveDirection = Vector3.left;
				return;
			case WalkAnimationMode.Right:
				_animator.DoMoveRight(1f);
				_tot.MoveSpeed = 3f;
				_tot.Rotate = false;
				_tot.Move = true;
				_tot.MoveDirection = Vector3.right;
				return;
			// Turning keeps the character in place: movement is off and only rotation runs, with a
			// negative speed for left.
			case WalkAnimationMode.TurnLeft:
				_animator.DoTurnLeft(1f);
				_tot.RotateSpeed = -0.25f;
				_tot.Rotate = true;
				_tot.Move = false;
				break;
			case WalkAnimationMode.TurnRight:
				_animator.DoTurnRight(1f);
				_tot.RotateSpeed = 0.25f;
				_tot.Rotate = true;
				_tot.Move = false;
				break;
			// Plays the run clip at 0.5 while moving at 6, twice the walking move speed of 3.
			case WalkAnimationMode.Run:
				_animator.DoRunForward(0.5f);
				_tot.MoveSpeed = 6f;
				_tot.Rotate = false;
				_tot.Move = true;
				_tot.MoveDirection = Vector3.forward;
				break;
		}
	}

	void SetCamera() {
		var c = Camera.main;

		switch(Mode) {
			// Forward, backward and run are viewed from the right-hand marker, while sideways
			// moves and turns are viewed from the front marker.
			default:
				c.transform.position = CameraRight.transform.position; 
				break;

			case WalkAnimationMode.Left:
			case WalkAnimationMode.Right:
			case WalkAnimationMode.TurnLeft:
			case WalkAnimationMode.TurnRight:
				c.transform.position = CameraFront.transform.position;
				break;
		}
		c.transform.LookAt(transform);
	}

	/// <summary>
	/// Copies all six speeds. It is used both for the live instance in ApplyMode and for the prefab
	/// in TrySave.
	/// </summary>
	static void Apply(PitCharacterAnimator animator, WalkAnimationTester tester) {	
		animator.AnimationRunForwardSpeed = tester.AnimationRunForwardSpeed;
		animator.AnimationWalkForwardSpeed = tester.AnimationWalkForwardSpeed;
		animator.AnimationWalkBackwardSpeed = tester.AnimationWalkBackwardSpeed;
		animator.AnimationWalkLeftSpeed = tester.AnimationWalkLeftSpeed;
		animator.AnimationWalkRightSpeed = tester.AnimationWalkRightSpeed;
		animator.AnimationTurnSpeed = tester.AnimationTurnSpeed;
	}
}
