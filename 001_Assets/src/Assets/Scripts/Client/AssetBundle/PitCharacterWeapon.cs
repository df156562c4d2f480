using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class PitCharacterWeapon : MonoBehaviour {
	public CharacterWeaponCategory Category;
	public CharacterWeaponThrust Thrust;
	public GameObject ProjectileEmitter;
	public PitWeaponProjectile ProjectilePrefab;
	public PitCharacterWeaponEnchant Enchant;
	public MeshRenderer ParticleEmitterMesh;
	public GameObject[] TriggerOnAttackAnimationStart;
	public GameObject[] TriggerOnAttackAnimationConnect;
	public GameObject[] TriggerOnAttackAnimationEnd;
	public PitCharacterArmor RarityMaterials = new PitCharacterArmor();

	public bool IsBow {
		get {
			return Category == CharacterWeaponCategory.Bow;
		}
	}

	public bool IsCrossbow {
		get {
			switch(Category) {
				case CharacterWeaponCategory.Crossbow_1h:
				case CharacterWeaponCategory.Crossbow_2h:
					return true;
				default:
					return false;
			}
		}
	}

	public bool IsShield {
		get {
			return Category == CharacterWeaponCategory.Shield;
		}
	}

	public bool IsThrown {
		get {
			return Category == CharacterWeaponCategory.Throwing;
		}
	}

	public bool IsMagic {
		get {
			switch(Category) {
				case CharacterWeaponCategory.OneHandedMagic:
				case CharacterWeaponCategory.TwoHandedMagic:
					return true;
				default:
					return false;
			}
		}
	}


	/// <summary>
	/// Magic and thrown weapons count as ranged too, so a projectile is launched for them when
	/// ProjectilePrefab is set.
	/// </summary>
	public bool IsRanged {
		get {
			switch(Category) {
				case CharacterWeaponCategory.Bow:
				case CharacterWeaponCategory.Crossbow_1h:
				case CharacterWeaponCategory.Crossbow_2h:
				case CharacterWeaponCategory.OneHandedMagic:
				case CharacterWeaponCategory.TwoHandedMagic:
				case CharacterWeaponCategory.Throwing:
					return true;
				default:
					return false;
			}
		}
	}

	public bool HolsterOnBelt {
		get {
			switch(Category) {
				case CharacterWeaponCategory.Crossbow_1h:
				case CharacterWeaponCategory.Crossbow_2h:
				case CharacterWeaponCategory.OneHandedMagic:
				case CharacterWeaponCategory.Throwing:
				case CharacterWeaponCategory.OneHandedMelee:
					return true;
				default:
					return false;
			}
		}
	}

	public bool IsTwoHanded {
		get {
			switch(Category) {
				case CharacterWeaponCategory.TwoHandedMelee:
				case CharacterWeaponCategory.Polearm:
				case CharacterWeaponCategory.Bow:
				case CharacterWeaponCategory.Crossbow_2h:
				case CharacterWeaponCategory.TwoHandedMagic:
					return true;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// Trigger objects start inactive so that Trigger turning them on plays them from the start.
	/// </summary>
	void Awake() {
		Disable(TriggerOnAttackAnimationStart);
		Disable(TriggerOnAttackAnimationConnect);
		Disable(TriggerOnAttackAnimationEnd);
	}

	/// <summary>
	/// Throws if enchantPrefab is null or this object has no MeshRenderer. A previous mesh or
	/// enchant is destroyed only when it sits on another GameObject, because destroying this one
	/// would remove the weapon itself.
	/// </summary>
	public void SetEnchant(PitCharacterWeaponEnchant enchantPrefab) {
		// Note -- The projectile emitter is positioned by the spawned character prefab
		//         which is Instantiated on demand
		// Note -- When we set the enchant we need to switch the particle mesh to point
		//         to the weapon itself -- this lets our enchant work with ANY style of
		//         weapon and location dynamically right now without hundreds of prefab
		//         variations (this is limited by the lack of features on the mesh particle emitters)

		// if they pass in null -- this shouldn't happen
		if(enchantPrefab == null ) throw new ArgumentNullException("enchantPrefab");

		// if we already have a mesh assigned make sure it goes away
		if(ParticleEmitterMesh != null && ParticleEmitterMesh.gameObject != gameObject) {
			// we CANNOT unity destroy this game object - we HAVE to destroy the mesh ONLY
			GameObject.Destroy(ParticleEmitterMesh.gameObject);
		}

		// assign the new mesh
		ParticleEmitterMesh = GetComponent<MeshRenderer>();
		// From here ParticleEmitterMesh is this object's own renderer, so a later call never
		// destroys it.
		if(ParticleEmitterMesh == null) throw new Exception("ParticleEmitterMesh is NULL -- This is not an optional component");

		// if we already have an enchant make sure it goes away as well
		if(Enchant != null && Enchant.gameObject != gameObject) {
			// Again - we cannot unity destroy this game object - we HAVE to destroy the enchant ONLY
			GameObject.Destroy(Enchant.gameObject);
		}

		// assign the new enchant into place
		Enchant = GameObject.Instantiate(enchantPrefab);
		// worldPositionStays is false, so the enchant keeps its prefab-local offsets relative to
		// the weapon.
		Enchant.transform.SetParent(transform, false);

		//------------------------------------------------------
		// Aura Updates
		// Assign the mesh rendered to the emitter -- we have to support
		// a couple kinds of configs that we should be able to replace all ParticleEmitters
		// that use a MeshRenderer as their mesh target
		GameObject aura = Enchant.Aura;
		// Without an aura or its ParticleSystem the enchant stays attached, but no emitter is
		// retargeted.
		if(aura == null) return;

		ParticleSystem auraParticle = aura.GetComponent<ParticleSystem>();
		if(auraParticle == null) return;

		// ensure we stop all the effects
		auraParticle.Stop(true);

		// get all the emitters - we have to loop children in the case of crushing weapons
		// loop the main emitter first
		var mainEmitterShape = auraParticle.shape;
		// Only enabled emitters whose shape is MeshRenderer are retargeted; other shape types keep
		// their own setup.
		if(mainEmitterShape.enabled && mainEmitterShape.shapeType == ParticleSystemShapeType.MeshRenderer) {
			// in case we have a mesh renderer target swap the renderer in
			mainEmitterShape.meshRenderer = ParticleEmitterMesh;
		}

		// Loop the children and see if they should apply (this happens on ex: Crush via
		// static/dynamic splinters)
		var children = auraParticle.GetComponentsInChildren<ParticleSystem>(true);
		foreach(var x in children) {
			var shape = x.shape;
			if(shape.enabled && shape.shapeType == ParticleSystemShapeType.MeshRenderer) {
				shape.meshRenderer = ParticleEmitterMesh;
			}
		}

		// play the updated particles again
		// Note particles reset their mesh owner once they have been reset / played once
		// so in order to reassign the owner reference we have to do it just before play
		auraParticle.Play(true);

		// make damn sure our set stays active
		Enchant.Aura.SetActive(true);
	}

	public void OnAttackStart() {
		Trigger(TriggerOnAttackAnimationStart);
	}
	public void OnAttackEnd() {
		Trigger(TriggerOnAttackAnimationEnd);
	}
	public void OnAttackConnect() {
		Trigger(TriggerOnAttackAnimationConnect);
	}

	/// <summary>
	/// Yields the non-null rarity materials in order 01 to 06, and nothing when none are set.
	/// </summary>
	public IEnumerable<Material> GetAllMaterials() {
		if(RarityMaterials.Rarity01 != null) {
			yield return RarityMaterials.Rarity01;
		}
		if(RarityMaterials.Rarity02 != null) {
			yield return RarityMaterials.Rarity02;
		}
		if(RarityMaterials.Rarity03 != null) {
			yield return RarityMaterials.Rarity03;
		}
		if(RarityMaterials.Rarity04 != null) {
			yield return RarityMaterials.Rarity04;
		}
		if(RarityMaterials.Rarity05 != null) {
			yield return RarityMaterials.Rarity05;
		}
		if(RarityMaterials.Rarity06 != null) {
			yield return RarityMaterials.Rarity06;
		}
	}

	static void Disable(IEnumerable<GameObject> objs) {
		if(objs != null) {
			foreach(var obj in objs) {
				if(obj != null) {
					obj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Turning each object off and then on restarts it even when it is already active.
	/// </summary>
	static void Trigger(IEnumerable<GameObject> objs) {
		if(objs != null) {
			foreach(var obj in objs) {
				if(obj != null) {
					obj.SetActive(false);
					obj.SetActive(true);
				}
			}
		}
	}
}
