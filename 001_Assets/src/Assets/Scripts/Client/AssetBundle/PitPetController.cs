/*
 * Spawns one instance of each pet prefab at this object's position on Awake and destroys them on
 * OnDestroy. Update only reschedules a behavior-change time.
 */
using System.Collections.Generic;
using NUtility.Shared;
using UnityEngine;

[DisallowMultipleComponent]
public class PitPetController : MonoBehaviour {
	public GameObject[] PetPrefabs;
	public PitCharacter Owner;

	float _nextBehaviorChangeTime;
	readonly List<GameObject> _pets = new List<GameObject>();

	void Awake() {
		// create N pets
		foreach(var pf in PetPrefabs) {
			GameObject pet = GameObject.Instantiate(pf, transform.position, Quaternion.identity);
			_pets.Add(pet);
		}
	}

	/// <summary>
	/// The pets were instantiated without a parent, so they must be destroyed here one by one.
	/// </summary>
	public void OnDestroy() {
		foreach(var pet in _pets) {
			GameObject.Destroy(pet);
		}
		_pets.Clear();
	}

	void Update() {
		// find a new behavior
		if(Time.time < _nextBehaviorChangeTime) return;
		_nextBehaviorChangeTime = Time.time + RNG.R.Next(8,17);
	}
}
