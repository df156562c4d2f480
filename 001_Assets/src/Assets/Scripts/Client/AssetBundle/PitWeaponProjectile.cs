using System;
using Brarator.Unity;
using Brarator.Unity.Utilities;
using UnityEngine;

[DisallowMultipleComponent]
public class PitWeaponProjectile : SbBehaviour {
	public float MoveSpeed = 20;
	public float RotateSpeed = 720;
	public Vector3 RotationAxis = new Vector3(0, -1, 0);
	public bool Parabola;

	Vector3 _moveStart;
	GameObject _target;
	float _totalLerpDuration;
	Action _onConnectCallback;
	float _elapsedTime;
	GameObject _projectileAdd;

	void Update() {
		// Index out of bounds if we don't have an end point (won't be possible)
		if(_target != null && _elapsedTime < 10) {
			// Update our timer by the amount of time that's passed
			_elapsedTime += Time.deltaTime;

			// Calculate how far along the line we should be
			var percentageComplete = _elapsedTime / _totalLerpDuration; 

			// if we are at our destination -- trigger the connect event
			if(percentageComplete < 1) {
				if(Parabola) {
					// The arc adds sin(pi*t)*3: zero at both ends and a peak of 3 units at t =
					// 0.5.
					transform.position = Vector3.Lerp(_moveStart, _target.transform.position, percentageComplete) + (Vector3.up * Mathf.Sin(Mathf.PI * percentageComplete) * 3);
				} else {
					// assign the projectile to the destination
					transform.position = Vector3.Lerp(_moveStart, _target.transform.position, percentageComplete);
				}

				// The stayWithTargetInstance can only APPLY position so this might work?
				if(_projectileAdd != null) {
					_projectileAdd.transform.position = transform.position;
				}

				// check for rotation
				if(RotateSpeed > 0) {
					transform.Rotate(RotationAxis, RotateSpeed*Time.deltaTime);
				}
			} else {
				OnConnect();
			}
		} else {
			OnConnect();
		}
	}

	void OnConnect() {
		if(_projectileAdd != null) {
			// Ensure we match the target
			var stayWithTargetInstance = _projectileAdd.AddComponent<StayWithTarget>();
			stayWithTargetInstance.ApplyRotation = false;
			stayWithTargetInstance.Target = _target;
		}

		{
			// ensure the event fires only once
			var callback = _onConnectCallback;
			_onConnectCallback = null;
			// notify if they care
			if(callback != null) {
				callback();
			}
		}

		// bye bye
		Destroy();
	}

	public PitWeaponProjectile Instantiate(Vector3 start, GameObject target, GameObject projectileAddPrefab, Action onConnectedCallback) {
		// LIFE CYCLE
		// Unity has an extremely interesting / unpredictable life cycle here
		// when you Awake => Start
		// Update() etc
		// well if you instantiate INSIDE of Start() you are evidently PAST the Update loop
		// but the Awake and Start methods are "{FRAME}" so they occur AFTER Update slots
		// in the script execution order -- basically Unity's frame lifecycle with
		// supported callbacks is batched and then places at the END of a frame (something like that)

		// so we can't Instantiate and Dispose all up in a single frame because we have no delta time
		// to work with and we never seem to die so..
		var projectile = UnityEngine.Object.Instantiate(this, start, Quaternion.identity);
		// The add effect is optional; a null prefab gives a projectile with no add.
		var projectileAdd = projectileAddPrefab == null ? null : UnityEngine.Object.Instantiate(projectileAddPrefab, start, Quaternion.identity);
		projectile.Begin(start, target, projectileAdd, onConnectedCallback);
		return projectile;
	}
	void Begin(Vector3 start, GameObject target, GameObject projectileAdd, Action onConnectedCallback) {
		_onConnectCallback = onConnectedCallback;
		_projectileAdd = projectileAdd;
		_target = target;
		_moveStart = start;
		// target must be non-null and MoveSpeed nonzero. At zero distance the duration is 0, so
		// the first Update connects.
		_totalLerpDuration = Vector3.Distance(_moveStart, target.transform.position) / MoveSpeed;
		_elapsedTime = 0;
		// Assign to the starting point
		transform.position = start;
		transform.LookAt (target.transform);
		if(_projectileAdd!=null) {
			_projectileAdd.transform.position = start;
		}
	}
}
