/*
 * Maps a weapon item, or a weapon type and enchant, to one of the PitCharacterWeapon references
 * held in the public fields. Get(WeaponItem) splits the item into type and enchant. Get(type,
 * enchant) asks InternalGet and substitutes Default when that yields null. GetAll tries every type
 * and enchant listed in PitConstants and gathers the distinct non-null references. Most types
 * ignore the enchant, while Wand, Staff, Flask, Talisman, Fetish and Brarator each choose among
 * six fields by enchant.
 */
using System.Collections.Generic;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;

public class DireWeaponPrefabManager : SbManager<DireWeaponPrefabManager>
{
	/// <summary>
	/// Fallback that Get returns whenever InternalGet yields null. That happens for an enchantable
	/// type with an enchant outside the six handled ones, or for any field left null. GetAll never
	/// asks for it, so it appears there only if another field holds the same reference.
	/// </summary>
	public PitCharacterWeapon Default;

	// Melee
	public PitCharacterWeapon Fist;
	public PitCharacterWeapon Clawfist;
	public PitCharacterWeapon Dagger;
	public PitCharacterWeapon Knuckleduster;
	public PitCharacterWeapon Club;
	public PitCharacterWeapon Rapier;
	public PitCharacterWeapon Quarterstaff;
	public PitCharacterWeapon Shortsword;
	public PitCharacterWeapon Spear;
	public PitCharacterWeapon Mace;
	public PitCharacterWeapon Blackjack;
	public PitCharacterWeapon Morningstar;
	public PitCharacterWeapon Handaxe;
	public PitCharacterWeapon Halberd;
	public PitCharacterWeapon Katana;
	public PitCharacterWeapon Longsword;
	public PitCharacterWeapon Hammer;
	public PitCharacterWeapon Battleaxe;
	public PitCharacterWeapon Lance;
	public PitCharacterWeapon Greatsword;
	public PitCharacterWeapon Maul;

	// Range
	public PitCharacterWeapon Sling;
	public PitCharacterWeapon Dart;
	public PitCharacterWeapon ThrowingKnife;
	public PitCharacterWeapon ThrowingAxe;
	public PitCharacterWeapon Javelin;
	public PitCharacterWeapon Shortbow;
	public PitCharacterWeapon Longbow;
	public PitCharacterWeapon Greatbow;
	public PitCharacterWeapon Crossbow;
	public PitCharacterWeapon Arbalest;

	// Magic
	public PitCharacterWeapon FlameWand;
	public PitCharacterWeapon VolticWand;
	public PitCharacterWeapon FrostWand;
	public PitCharacterWeapon IchorWand;
	public PitCharacterWeapon VenomWand;
	public PitCharacterWeapon HolyWand;
	public PitCharacterWeapon FlameStaff;
	public PitCharacterWeapon VolticStaff;
	public PitCharacterWeapon FrostStaff;
	public PitCharacterWeapon IchorStaff;
	public PitCharacterWeapon VenomStaff;
	public PitCharacterWeapon HolyStaff;
	public PitCharacterWeapon FlameFlask;
	public PitCharacterWeapon VolticFlask;
	public PitCharacterWeapon FrostFlask;
	public PitCharacterWeapon IchorFlask;
	public PitCharacterWeapon VenomFlask;
	public PitCharacterWeapon HolyFlask;
	public PitCharacterWeapon TalismanFlame;
	public PitCharacterWeapon TalismanVoltic;
	public PitCharacterWeapon TalismanFrost;
	public PitCharacterWeapon TalismanIchor;
	public PitCharacterWeapon TalismanVenom;
	public PitCharacterWeapon TalismanHoly;
	public PitCharacterWeapon FetishFlame;
	public PitCharacterWeapon FetishVoltic;
	public PitCharacterWeapon FetishFrost;
	public PitCharacterWeapon FetishIchor;
	public PitCharacterWeapon FetishVenom;
	public PitCharacterWeapon FetishHoly;
	public PitCharacterWeapon BraratorFlame;
	public PitCharacterWeapon BraratorVoltic;
	public PitCharacterWeapon BraratorFrost;
	public PitCharacterWeapon BraratorIchor;
	public PitCharacterWeapon BraratorVenom;
	public PitCharacterWeapon BraratorHoly;

	/// <summary>
	/// ParryDagger and the four fields below are looked up by weapon type alone, like the melee and
	/// ranged fields, whatever the enchant.
	/// </summary>
	public PitCharacterWeapon ParryDagger;

	public PitCharacterWeapon Bracer;
	public PitCharacterWeapon Buckler;
	public PitCharacterWeapon KiteShield;
	public PitCharacterWeapon WallShield;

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

	/// <summary>
	/// A null item returns null rather than Default, unlike the overload below, so callers of this
	/// overload must still handle null.
	/// </summary>
	public PitCharacterWeapon Get(WeaponItem weapon)
	{
		if (weapon == null)
		{
			return null;
		}

		return Get(weapon.Type, weapon.Enchant);
	}

	/// <summary>
	/// A null from InternalGet becomes Default, but an EnumValueException for a type missing from
	/// its switch escapes to the caller. Example: Staff with an enchant outside the six cases gets
	/// null back and so returns Default.
	/// </summary>
	public PitCharacterWeapon Get(WeaponType weapon, EnchantType enchant)
	{
		var r = InternalGet(weapon, enchant);

		if (r == null)
		{
			return Default;
		}

		return r;
	}

	/// <summary>
	/// Returns whatever the matching field holds, which may be null if nothing was assigned; each
	/// caller decides what to do with null.
	/// </summary>
	private PitCharacterWeapon InternalGet(WeaponType weapon, EnchantType enchant)
	{
		switch (weapon)
		{
			case WeaponType.Fist:
				return Fist;
			case WeaponType.Clawfist:
				return Clawfist;
			case WeaponType.Dagger:
				return Dagger;
			case WeaponType.Knuckleduster:
				return Knuckleduster;
			case WeaponType.Club:
				return Club;
			case WeaponType.Rapier:
				return Rapier;
			case WeaponType.Quarterstaff:
				return Quarterstaff;
			case WeaponType.Shortsword:
				return Shortsword;
			case WeaponType.Spear:
				return Spear;
			case WeaponType.Mace:
				return Mace;
			case WeaponType.Blackjack:
				return Blackjack;
			case WeaponType.Morningstar:
				return Morningstar;
			case WeaponType.Handaxe:
				return Handaxe;
			case WeaponType.Halberd:
				return Halberd;
			case WeaponType.Katana:
				return Katana;
			case WeaponType.Longsword:
				return Longsword;
			case WeaponType.Hammer:
				return Hammer;
			case WeaponType.Battleaxe:
				return Battleaxe;
			case WeaponType.Lance:
				return Lance;
			case WeaponType.Greatsword:
				return Greatsword;
			case WeaponType.Maul:
				return Maul;
			case WeaponType.Sling:
				return Sling;
			case WeaponType.Dart:
				return Dart;
			case WeaponType.ThrowingKnife:
				return ThrowingKnife;
			case WeaponType.ThrowingAxe:
				return ThrowingAxe;
			case WeaponType.Javelin:
				return Javelin;
			case WeaponType.Shortbow:
				return Shortbow;
			case WeaponType.Longbow:
				return Longbow;
			case WeaponType.Greatbow:
				return Greatbow;
			case WeaponType.Crossbow:
				return Crossbow;
			case WeaponType.Arbalest:
				return Arbalest;
			case WeaponType.Wand:
			{
				// An enchant not handled below returns null, which Get turns into Default and
				// GetAll skips; the same holds for the other five enchantable types.
				switch (enchant)
				{
					case EnchantType.Lightning:
						return VolticWand;
					case EnchantType.Fire:
						return FlameWand;
					case EnchantType.Frost:
						return FrostWand;
					case EnchantType.Poison:
						return VenomWand;
					case EnchantType.Disease:
						return IchorWand;
					case EnchantType.Holy:
						return HolyWand;
					default:
						return null;
				}
			}
			case WeaponType.Staff:
			{
				switch (enchant)
				{
					case EnchantType.Lightning:
						return VolticStaff;
					case EnchantType.Fire:
						return FlameStaff;
					case EnchantType.Frost:
						return FrostStaff;
					case EnchantType.Poison:
						return VenomStaff;
					case EnchantType.Disease:
						return IchorStaff;
					case EnchantType.Holy:
						return HolyStaff;
					default:
						return null;
				}
			}
			case WeaponType.Flask:
			{
				switch (enchant)
				{
					case EnchantType.Lightning:
						return VolticFlask;
					case EnchantType.Fire:
						return FlameFlask;
					case EnchantType.Frost:
						return FrostFlask;
					case EnchantType.Poison:
						return VenomFlask;
					case EnchantType.Disease:
						return IchorFlask;
					case EnchantType.Holy:
						return HolyFlask;
					default:
						return null;
				}
			}
			case WeaponType.Talisman:
			{
				switch (enchant)
				{
					case EnchantType.Lightning:
						return TalismanVoltic;
					case EnchantType.Fire:
						return TalismanFlame;
					case EnchantType.Frost:
						return TalismanFrost;
					case EnchantType.Poison:
						return TalismanVenom;
					case EnchantType.Disease:
						return TalismanIchor;
					case EnchantType.Holy:
						return TalismanHoly;
					default:
						return null;
				}
			}
			case WeaponType.Fetish:
			{
				switch (enchant)
				{
					case EnchantType.Lightning:
						return FetishVoltic;
					case EnchantType.Fire:
						return FetishFlame;
					case EnchantType.Frost:
						return FetishFrost;
					case EnchantType.Poison:
						return FetishVenom;
					case EnchantType.Disease:
						return FetishIchor;
					case EnchantType.Holy:
						return FetishHoly;
					default:
						return null;
				}
			}
			case WeaponType.Brarator:
			{
				switch (enchant)
				{
					case EnchantType.Lightning:
						return BraratorVoltic;
					case EnchantType.Fire:
						return BraratorFlame;
					case EnchantType.Frost:
						return BraratorFrost;
					case EnchantType.Poison:
						return BraratorVenom;
					case EnchantType.Disease:
						return BraratorIchor;
					case EnchantType.Holy:
						return BraratorHoly;
					default:
						return null;
				}
			}
			case WeaponType.ParryDagger:
				return ParryDagger;
			case WeaponType.Bracer:
				return Bracer;
			case WeaponType.Buckler:
				return Buckler;
			case WeaponType.KiteShield:
				return KiteShield;
			case WeaponType.WallShield:
				return WallShield;
			// Any weapon type not listed throws, from Get and from GetAll alike, so a new
			// WeaponType needs a case here.
			default:
				throw new EnumValueException();
		}
	}

	/// <summary>
	/// Every weapon type is paired with every enchant, so a plain type such as Fist is returned
	/// once per enchant. The HashSet keeps a single copy, and it also merges fields that hold the
	/// same reference. Null results are skipped, and Default is added only if a field shares its
	/// reference.
	/// </summary>
	public IEnumerable<PitCharacterWeapon> GetAll()
	{
		var ret = new HashSet<PitCharacterWeapon>();
		foreach (var w in PitConstants.WeaponTypes)
		{
			foreach (var e in PitConstants.EnchantTypes)
			{
				var item = InternalGet(w, e);
				if (item != null)
				{
					ret.Add(item);
				}
			}
		}
		return ret;
	}
}
