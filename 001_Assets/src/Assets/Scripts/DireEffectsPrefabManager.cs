/*
 * Picks which effect prefab to use for a fighter event. It covers ground effects by race, with an
 * optional vanity variant, and blood impacts chosen by race, hit or death, the critical flag and
 * the blood-effects quality setting. It also picks weapon enchant visuals by enchant type. Hit and
 * death requests first become a size (small, large or huge). The race is then reduced to a private
 * blood category, and that category plus the quality flag selects one of the serialized prefab
 * fields. The methods only choose among assigned references and instantiate nothing.
 */
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using NUtility.Shared;
using Brarator.Unity;

public class DireEffectsPrefabManager : SbManager<DireEffectsPrefabManager>
{
	/// <summary>
	/// Per-race ground effect table used when vanity is off, or when the vanity table has no prefab
	/// for the race.
	/// </summary>
	public DireGameObjectByRace GroundEffectNormal = new DireGameObjectByRace();
	public DireGameObjectByRace GroundEffectVanity = new DireGameObjectByRace();

	public FighterHighlightRing EnemyHighlightRing;
	public FighterHighlightRing FriendHighlightRing;

	// Blood effects
	public GameObject ImpactRedBloodSmall;
	public GameObject ImpactRedBloodLarge;
	public GameObject ImpactRedBloodHuge;

	public GameObject ImpactBlackBloodSmall;
	public GameObject ImpactBlackBloodLarge;
	public GameObject ImpactBlackBloodHuge;

	public GameObject ImpactGreenBloodSmall;
	public GameObject ImpactGreenBloodLarge;
	public GameObject ImpactGreenBloodHuge;

	public GameObject ImpactRockBloodSmall;
	public GameObject ImpactRockBloodLarge;
	public GameObject ImpactRockBloodHuge;

	public GameObject ImpactSkeletonBloodSmall;
	public GameObject ImpactSkeletonBloodLarge;
	public GameObject ImpactSkeletonBloodHuge;

	/// <summary>
	/// Dust impacts replace red, black and green blood whenever blood effects are disabled or no
	/// quality config is available; stone and bone impacts are never swapped for dust.
	/// </summary>
	public GameObject ImpactDustBloodSmall;
	public GameObject ImpactDustBloodLarge;
	public GameObject ImpactDustBloodHuge;
	
	// Enchant effects
	public PitCharacterWeaponEnchant WeaponEnchantNormal;
	public PitCharacterWeaponEnchant WeaponEnchantFire;
	public PitCharacterWeaponEnchant WeaponEnchantFrost;
	public PitCharacterWeaponEnchant WeaponEnchantLightning;
	public PitCharacterWeaponEnchant WeaponEnchantPoison;
	public PitCharacterWeaponEnchant WeaponEnchantDisease;
	public PitCharacterWeaponEnchant WeaponEnchantHoly;
	
	protected override void OnManagerAwake() { }
	
	protected override void OnManagerStart() { }
	
	protected override void OnManagerDestroy() { }
	
	protected override void OnManagerUpdate() { }
	
	/// <summary>
	/// Vanity is only a preference: a null vanity entry falls back to the normal table. Both
	/// lookups go through DireGameObjectByRace.Get, so a race missing from its switch throws
	/// instead of falling back.
	/// </summary>
	public GameObject GetGroundEffect(RaceType race, bool isVanityOn)
	{
		if (isVanityOn)
		{
			GameObject aVanity = this.GroundEffectVanity.Get(race);
			if (aVanity != null) return aVanity;
		}
		
		return this.GroundEffectNormal.Get(race);
	}

	public GameObject GetOnHit(RaceType race, bool isCritical)
	{
		if (isCritical) return this.GetBloodImpactLarge(race);
		else return this.GetBloodImpactSmall(race);
	}

	/// <summary>
	/// Death effects sit one size above hit effects, so a non-critical death uses the same large
	/// impact as a critical hit, and only a critical death reaches huge.
	/// </summary>
	public GameObject GetOnDeath(RaceType race, bool isCritical)
	{
		if (isCritical) return this.GetBloodImpactHuge(race);
		else return this.GetBloodImpactLarge(race);
	}
	
	public GameObject GetBloodImpactSmall(RaceType race)
	{
		QualityConfig aQualityConfig = SbConfigManager.GetQuality();
		// A missing quality config counts the same as blood being turned off. Example: an Orc maps
		// to Green, so with NoBloodEffects set this returns ImpactDustBloodSmall, while a Gargoyle
		// (Stone) still gets ImpactRockBloodSmall.
		bool aNoBlood = aQualityConfig == null || aQualityConfig.NoBloodEffects;
		switch (GetBloodType(race))
		{
			// The default label shares the Red branch, so any blood category value without its own
			// case resolves to red, or to dust when blood is off.
			default:
			case RaceBloodType.Red:
				return aNoBlood ? this.ImpactDustBloodSmall : this.ImpactRedBloodSmall;
			
			case RaceBloodType.Black:
				return aNoBlood ? this.ImpactDustBloodSmall : this.ImpactBlackBloodSmall;
			
			case RaceBloodType.Green:
				return aNoBlood ? this.ImpactDustBloodSmall : this.ImpactGreenBloodSmall;
			
			case RaceBloodType.Stone:
				return this.ImpactRockBloodSmall;
			
			case RaceBloodType.Bones:
				return this.ImpactSkeletonBloodSmall;
		}
	}
	
	public GameObject GetBloodImpactLarge(RaceType race)
	{
		QualityConfig aQualityConfig = SbConfigManager.GetQuality();
		bool aNoBlood = aQualityConfig == null || aQualityConfig.NoBloodEffects;
		switch (GetBloodType(race))
		{
			default:
			case RaceBloodType.Red:
				return aNoBlood ? this.ImpactDustBloodLarge : this.ImpactRedBloodLarge;
			
			case RaceBloodType.Black:
				return aNoBlood ? this.ImpactDustBloodLarge : this.ImpactBlackBloodLarge;
			
			case RaceBloodType.Green:
				return aNoBlood ? this.ImpactDustBloodLarge : this.ImpactGreenBloodLarge;
			
			case RaceBloodType.Stone:
				return this.ImpactRockBloodLarge;
			
			case RaceBloodType.Bones:
				return this.ImpactSkeletonBloodLarge;
		}
	}
	
	public GameObject GetBloodImpactHuge(RaceType race)
	{
		QualityConfig aQualityConfig = SbConfigManager.GetQuality();
		bool aNoBlood = aQualityConfig == null || aQualityConfig.NoBloodEffects;
		switch (GetBloodType(race))
		{
			default:
			case RaceBloodType.Red:
				return aNoBlood ? this.ImpactDustBloodHuge : this.ImpactRedBloodHuge;
			
			case RaceBloodType.Black:
				return aNoBlood ? this.ImpactDustBloodHuge : this.ImpactBlackBloodHuge;
			
			case RaceBloodType.Green:
				return aNoBlood ? this.ImpactDustBloodHuge : this.ImpactGreenBloodHuge;
			
			case RaceBloodType.Stone:
				return this.ImpactRockBloodHuge;
			
			case RaceBloodType.Bones:
				return this.ImpactSkeletonBloodHuge;
		}
	}
	
	/// <summary>
	/// weapon is dereferenced directly, so it must not be null; any enchant value without its own
	/// case returns WeaponEnchantNormal.
	/// </summary>
	public PitCharacterWeaponEnchant GetEnchant(WeaponItem weapon, PitCharacterWeapon characterWeapon)
	{
		switch (weapon.Enchant)
		{
			default:
				return this.WeaponEnchantNormal;
				
			case EnchantType.Fire:
				return this.WeaponEnchantFire;
				
			case EnchantType.Frost:
				return this.WeaponEnchantFrost;
				
			case EnchantType.Lightning:
				return this.WeaponEnchantLightning;
				
			case EnchantType.Poison:
				return this.WeaponEnchantPoison;
				
			case EnchantType.Disease:
				return this.WeaponEnchantDisease;
				
			case EnchantType.Holy:
				return this.WeaponEnchantHoly;
		}
	}
	
	/// <summary>
	/// Races not listed, for example Human or Minotaur, fall to the default and count as Red blood.
	/// Only Skeleton maps to Bones. Unlike the ground effect table, an unknown race here never
	/// throws.
	/// </summary>
	private static RaceBloodType GetBloodType(RaceType race)
	{
		switch (race)
		{
			default:
				return RaceBloodType.Red;
			
			case RaceType.GolemEarth:
			case RaceType.GolemFire:
			case RaceType.GolemStorm:
			case RaceType.GolemIce:
			case RaceType.Gargoyle:
			case RaceType.GiantStone:
			case RaceType.TrollStone:
				return RaceBloodType.Stone;
				
			case RaceType.ElementalEarth:
			case RaceType.ElementalPoison:
			case RaceType.ElementalDisease:
			case RaceType.ElementalLightning:
			case RaceType.ElementalFire:
			case RaceType.ElementalCold:
			case RaceType.Reaper:
			case RaceType.Imp:
			case RaceType.Homunculus:
			case RaceType.Demon:
			case RaceType.Vampire:
			case RaceType.Lich:
				return RaceBloodType.Black;
				
			case RaceType.Wight:
			case RaceType.Zombie:
			case RaceType.Ghoul:
			case RaceType.Mummy:
			case RaceType.Drooge:
			case RaceType.Goblin:
			case RaceType.Hobgoblin:
			case RaceType.Hissling:
			case RaceType.Dragonite:
			case RaceType.Orc:
				return RaceBloodType.Green;
				
			case RaceType.Skeleton:
				return RaceBloodType.Bones;
		}
	}

	/// <summary>
	/// Private to this class: GetBloodType produces these values and the three GetBloodImpact
	/// methods consume them.
	/// </summary>
	private enum RaceBloodType
	{
		Red,
		Black,
		Green,
		Stone,
		Bones
	}
}
