/*
 * Holds an enchant's aura and its effect prefabs, grouped by damage style (slash, crush, pierce,
 * magic, projectile) and size (small, large, huge). It picks one for a weapon's category, its
 * Thrust setting and whether the hit is critical. A critical hit steps the size up one level, so
 * small becomes large and large becomes huge.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PitCharacterWeaponEnchant : MonoBehaviour {
	public GameObject Aura;

	public GameObject CreateOnSlashSmall;
	public GameObject CreateOnSlashLarge;
	public GameObject CreateOnSlashHuge;
	public GameObject CreateOnCrushSmall;
	public GameObject CreateOnCrushLarge;
	public GameObject CreateOnCrushHuge;
	public GameObject CreateOnPierceSmall;
	public GameObject CreateOnPierceLarge;
	public GameObject CreateOnPierceHuge;
	public GameObject CreateOnMagicSmall;
	public GameObject CreateOnMagicLarge;
	public GameObject CreateOnMagicHuge;
	public GameObject CreateOnSmallProjectile;
	public GameObject CreateOnLargeProjectile;
	public GameObject CreateOnHugeProjectile;
	
	/// <summary>
	/// Checks activeSelf only, so an aura under an inactive parent still counts as enabled.
	/// </summary>
	public bool IsEnabled {
		get {
			return Aura != null && Aura.activeSelf;
		}
	}

	/// <summary>
	/// Throwing, one-handed crossbow and one-handed magic give small, or large on a critical. Bow,
	/// two-handed crossbow and two-handed magic give large, or huge on a critical. Any other
	/// category, such as melee or shield, gets null and so no projectile add-on.
	/// </summary>
	public GameObject GetProjectileAddPrefab(PitCharacterWeapon weapon, bool isCritical) {
		switch(weapon.Category) {
			case CharacterWeaponCategory.Throwing:
				return isCritical ? CreateOnLargeProjectile : CreateOnSmallProjectile;
			case CharacterWeaponCategory.Crossbow_1h:
				return isCritical ? CreateOnLargeProjectile : CreateOnSmallProjectile;
			case CharacterWeaponCategory.Bow:
			case CharacterWeaponCategory.Crossbow_2h:
				return isCritical ? CreateOnHugeProjectile : CreateOnLargeProjectile;
			case CharacterWeaponCategory.OneHandedMagic:
				return isCritical ? CreateOnLargeProjectile : CreateOnSmallProjectile;
			case CharacterWeaponCategory.TwoHandedMagic:
				return isCritical ? CreateOnHugeProjectile : CreateOnLargeProjectile;
		}
		return null;
	}

	/// <summary>
	/// Depends only on handedness, not on category. Two-handed gives large or huge, and one-handed
	/// gives small or large.
	/// </summary>
	public GameObject GetImpactAddMagicPrefab(bool isTwoHanded, bool isCritical) {
		if(isTwoHanded) {
			return isCritical ? CreateOnMagicHuge : CreateOnMagicLarge;
		} else {
			return isCritical ? CreateOnMagicLarge : CreateOnMagicSmall;
		}
	}

	public GameObject GetImpactBasePrefab(PitCharacterWeapon weapon, bool isCritical) {
		switch(weapon.Category) {
			// OneHandedMelee, TwoHandedMelee, Polearm, Shield, OneHandedMagic, TwoHandedMagic, Bow, Crossbow_1h, Crossbow_2h, Throwing
			case CharacterWeaponCategory.OneHandedMelee:
			case CharacterWeaponCategory.Throwing:
				// Thrust picks the style: Always gives pierce, Never gives crush, and any other
				// value gives slash.
				switch(weapon.Thrust) {
					case CharacterWeaponThrust.Always:
						return isCritical ? CreateOnPierceLarge : CreateOnPierceSmall;
					case CharacterWeaponThrust.Never:
						return isCritical ? CreateOnCrushLarge : CreateOnCrushSmall;
					default:
						return isCritical ? CreateOnSlashLarge : CreateOnSlashSmall;
				}
			// Same style choice as one-handed melee, but one size larger.
			case CharacterWeaponCategory.TwoHandedMelee:
			case CharacterWeaponCategory.Polearm:
				switch(weapon.Thrust) {
					case CharacterWeaponThrust.Always:
						return isCritical ? CreateOnPierceHuge : CreateOnPierceLarge;
					case CharacterWeaponThrust.Never:
						return isCritical ? CreateOnCrushHuge : CreateOnCrushLarge;
					default:
						return isCritical ? CreateOnSlashHuge : CreateOnSlashLarge;
				}
			case CharacterWeaponCategory.Crossbow_1h:
				return isCritical ? CreateOnPierceLarge : CreateOnPierceSmall;
			case CharacterWeaponCategory.Bow:
			case CharacterWeaponCategory.Crossbow_2h:
				return isCritical ? CreateOnPierceHuge : CreateOnPierceLarge;
			// A shield always crushes, at large or huge.
			case CharacterWeaponCategory.Shield:
				return isCritical ? CreateOnCrushHuge : CreateOnCrushLarge;
			case CharacterWeaponCategory.OneHandedMagic:
			// Magic returns null, so there is no base impact effect and only the magic add-on from
			// GetImpactAddMagicPrefab applies.
			case CharacterWeaponCategory.TwoHandedMagic:
				// You need NOTHING for this one
				return null;
		}
		// Reached only for a category that none of the cases above handle.
		throw new NUtility.Shared.EnumValueException();
	}
}
