using System;
using NUtility.Shared;
using UnityEngine;

/// <summary>
/// One attack from Begin until it resolves. Begin raises ActiveCombatEvents on both characters and
/// OnAttackAnimationEnd lowers them, so the two calls must stay paired or the counters stay raised.
/// </summary>
public class PitCombatEvent {
	public readonly PitCharacterAnimator Attacker;
	public readonly PitCharacterAnimator Target;
	public readonly PitCharacterWeapon Weapon;
	public readonly bool IsCritical;
	public readonly bool IsMiss;

	public GameObject AttackConnectTarget;

	readonly Action<PitWeaponProjectile,GameObject> _onProjectileCallback;
	readonly Action<PitCombatEvent,object> _onResolvedCallback;
	readonly object _onResolvedState;

	public PitCombatEvent(PitCharacterAnimator attacker, PitCharacterAnimator target, PitCharacterWeapon weapon, bool isCritical, bool isMiss, Action<PitWeaponProjectile,GameObject> onProjectile, Action<PitCombatEvent,object> onResolved, object onResolvedState) {
		Attacker = attacker;
		Target = target;
		Weapon = weapon;
		IsCritical = isCritical;
		IsMiss = isMiss;
		_onProjectileCallback = onProjectile;
		_onResolvedCallback = onResolved;
		_onResolvedState = onResolvedState;
	}

	public void Begin() {
		// we don't want to play animations on the character if we're doing anything
		// related to combat
		Attacker.ActiveCombatEvents++;
		if(Target != null) {
			Target.ActiveCombatEvents++;
		}

		// start the attack animation
		Attacker.BeginAttack(Weapon, IsCritical, OnAttackAnimationBegin, OnAttackAnimationConnect, OnAttackAnimationEnd);
		// Non-magic ranged weapons skip the character's OnAttackBegin here.
		if(Weapon.IsMagic || Weapon.IsRanged == false) {
			Attacker.Character.OnAttackBegin();
		}
	}

	void OnAttackAnimationBegin() {
		Weapon.OnAttackStart();
	}
	void OnAttackAnimationEnd() {
		Weapon.OnAttackEnd();

		// should enable IDLE again
		Attacker.ActiveCombatEvents--;
		if(Target != null) {
			Target.ActiveCombatEvents--;
		}
	}
	void OnAttackAnimationConnect() {
		// when the animation "connects" launch the projectile if we have one
		if(IsMiss == false || Weapon.IsRanged) {
			// Connect CAN take place on a miss if they use Ranged Weapons
			Weapon.OnAttackConnect();
		}
		// Weapon.Enchant must be set on this path. With a projectile, ResolveAttack is handed to
		// it and runs only when it connects; without one, the attack resolves immediately.
		if(Weapon.IsRanged && Weapon.ProjectilePrefab != null) {
			var projectilePrefab = Weapon.ProjectilePrefab;
			var enchantPrefab = Weapon.Enchant.GetProjectileAddPrefab(Weapon,IsCritical);
			var emitter = Weapon.ProjectileEmitter;

			// AttackConnectTarget is assigned only on this path, so instant attacks resolve at the
			// target's Center or at the weapon.
			AttackConnectTarget = IsMiss ? GetMissTarget() : GetHitTarget();
			var projectileInstance = projectilePrefab.Instantiate(emitter.transform.position, AttackConnectTarget, enchantPrefab, ResolveAttack);
			if(_onProjectileCallback != null) {
				_onProjectileCallback(projectileInstance, AttackConnectTarget);
			}
		} else {
			// fully resolve the impact
			ResolveAttack();
		}
	}

	/// <summary>
	/// With a target, a miss aims at its MP_Shield. Without one, a temporary marker object is
	/// created ahead of the attacker.
	/// </summary>
	GameObject GetMissTarget() {
		if(Target != null) {
			// if you miss get the shield
			return Target.Character.MP_Shield;
		}

		// Launching an attack at "nothing" is basically a charged skill pnly happens on ranged attacks
		// In this case we just return SOME spot in front of the character basically "ahead"
		var character = Attacker.Character;
		var forward = character.Forward.transform.position;
		var center = character.Center.transform.position;
		var dir = forward - center;
		var ray = new Ray(center, dir);
		// 600 to 1200 divided by 100 puts the point about 6 to 12 units along the
		// center-to-forward direction.
		var point = ray.GetPoint(RNG.R.Next(600, 1200) / 100.0f);
		// Height is forced to 0.1 so the shot lands near ground level, whatever the attacker's
		// height.
		point.y = 0.1f; // to -- better be close to zero

		var missTarget = new GameObject("AttackMissTarget");
		missTarget.transform.position = point;
		// just in case?
		UnityEngine.Object.Destroy(missTarget, 60);
		return missTarget;
	}
	GameObject GetHitTarget() {
		return Target.Character.Center;
	}

	/// <summary>
	/// Impact effects are spawned first, then the resolved callback runs, then
	/// DestroyAfterAttackConnect.
	/// </summary>
	void ResolveAttack() {
		// if we have a target present the hit effect there
		if(AttackConnectTarget!=null) {
			ResolveImpact(AttackConnectTarget.transform.position);
		} else if(Target != null) {
			// add the affect at CENTER DESTINATION
			ResolveImpact(Target.Character.Center.transform.position);
		} else if(Weapon != null) {
			// add the effect at the location of the weapon
			if(Weapon.ProjectileEmitter == null) {
				ResolveImpact(Weapon.transform.position);
			} else {
				ResolveImpact(Weapon.ProjectileEmitter.transform.position);
			}
		}

		// callback for state storage
		if(_onResolvedCallback != null) {
			_onResolvedCallback(this, _onResolvedState);
		}

		// if we have destroy after CONNECT
		DestroyAfterAttackConnect.Execute();
	}

	void ResolveImpact(Vector3 location) {
		var enchant = Weapon.Enchant;

		// create the impact effect -- unless it was a miss -- projectiles will return null here anyways
		if(IsMiss == false) {
			var basePrefab = enchant.GetImpactBasePrefab(Weapon, IsCritical);
			if(basePrefab != null) {
				var impactEffect = GameObject.Instantiate(basePrefab);
				impactEffect.transform.position = location;
			}
		}

		// consume any ADD effect if it exists - projectiles will return null here but instantaneous weapons won't
		var addMagicPrefab = enchant.GetImpactAddMagicPrefab(Weapon.IsTwoHanded, IsCritical);
		if(addMagicPrefab != null) {
			var addMagicEffect = GameObject.Instantiate(addMagicPrefab);
			addMagicEffect.transform.position = location;
		}
	}
}
