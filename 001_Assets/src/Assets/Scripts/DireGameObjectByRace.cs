/*
 * Serializable table holding one GameObject per race, with Get translating a RaceType value into
 * the matching field. Each case returns the field as stored, so an unassigned slot yields null,
 * and callers such as the ground effect lookup must handle that. Races without a case throw
 * EnumValueException instead of returning null. That lets a missing mapping be told apart from an
 * empty slot.
 */
using System;
using UnityEngine;
using ThePit.Logic.Fighters;
using NUtility.Shared;

/// <summary>
/// The attribute lets this class be embedded as a field of a component, as DireEffectsPrefabManager
/// does for its normal and vanity ground effect tables, with its GameObject references saved
/// alongside the owner.
/// </summary>
[Serializable]
public class DireGameObjectByRace
{
	/// <summary>
	/// Field order has no effect on lookup; only the case labels in Get tie a race to its slot.
	/// </summary>
	public GameObject Reaper;
	public GameObject Imp;
	public GameObject Homunculus;
	public GameObject Gargoyle;
	public GameObject Demon;
	public GameObject Gorgon;
	public GameObject Nymph;
	public GameObject Succubus;
	public GameObject Zombie;
	public GameObject Ghoul;
	public GameObject Wight;
	public GameObject Mummy;
	public GameObject Skeleton;
	public GameObject Lich;
	public GameObject GiantFrost;
	public GameObject GiantFire;
	public GameObject GiantStone;
	public GameObject GiantStorm;
	public GameObject GiantHill;
	public GameObject TrollIce;
	public GameObject TrollFire;
	public GameObject TrollStone;
	public GameObject TrollStorm;
	public GameObject TrollForest;
	public GameObject TrollCave;
	public GameObject Human;
	public GameObject Cultist;
	public GameObject Barbarian;
	public GameObject Dwarf;
	public GameObject Halfling;
	public GameObject DarkElf;
	public GameObject HighElf;
	public GameObject WoodElf;
	public GameObject Gnome;
	public GameObject Vampire;
	public GameObject Drooge;
	public GameObject Goblin;
	public GameObject Hobgoblin;
	public GameObject Krolv;
	public GameObject Kobold;
	public GameObject Ogre;
	public GameObject Hissling;
	public GameObject Dragonite;
	public GameObject Orc;
	public GameObject Werewolf;
	public GameObject Vultare;
	public GameObject Minotaur;
	public GameObject Cyclops;
	public GameObject ElementalEarth;
	public GameObject ElementalFire;
	public GameObject ElementalPoison;
	public GameObject ElementalDisease;
	public GameObject ElementalLightning;
	public GameObject ElementalCold;
	public GameObject GolemEarth;
	public GameObject GolemFire;
	public GameObject GolemStorm;
	public GameObject GolemIce;
	/// <summary>
	/// Serves RaceType.Huppopotamus even though the names differ, so the case in Get must be kept
	/// in step with both. Renaming this serialized field also drops any reference saved under the
	/// old name.
	/// </summary>
	public GameObject Huppo;
	
	/// <summary>
	/// Each listed race maps to exactly one field; no two races share a slot, and no fallback is
	/// applied here, so fallbacks such as vanity-to-normal belong to the caller.
	/// </summary>
	public GameObject Get(RaceType race)
	{
		switch (race)
		{
			// Any RaceType value without a case below ends here and throws; supporting a new race
			// needs both a field and a case.
			default:
				throw new EnumValueException();
			case RaceType.Reaper:
				return this.Reaper;
			case RaceType.Imp:
				return this.Imp;
			case RaceType.Homunculus:
				return this.Homunculus;
			case RaceType.Gargoyle:
				return this.Gargoyle;
			case RaceType.Demon:
				return this.Demon;
			case RaceType.Gorgon:
				return this.Gorgon;
			case RaceType.Nymph:
				return this.Nymph;
			case RaceType.Succubus:
				return this.Succubus;
			case RaceType.Zombie:
				return this.Zombie;
			case RaceType.Ghoul:
				return this.Ghoul;
			case RaceType.Wight:
				return this.Wight;
			case RaceType.Mummy:
				return this.Mummy;
			case RaceType.Skeleton:
				return this.Skeleton;
			case RaceType.Lich:
				return this.Lich;
			case RaceType.GiantFrost:
				return this.GiantFrost;
			case RaceType.GiantFire:
				return this.GiantFire;
			case RaceType.GiantStone:
				return this.GiantStone;
			case RaceType.GiantStorm:
				return this.GiantStorm;
			case RaceType.GiantHill:
				return this.GiantHill;
			case RaceType.TrollIce:
				return this.TrollIce;
			case RaceType.TrollFire:
				return this.TrollFire;
			case RaceType.TrollStone:
				return this.TrollStone;
			case RaceType.TrollStorm:
				return this.TrollStorm;
			case RaceType.TrollForest:
				return this.TrollForest;
			case RaceType.TrollCave:
				return this.TrollCave;
			case RaceType.Human:
				return this.Human;
			case RaceType.Cultist:
				return this.Cultist;
			case RaceType.Barbarian:
				return this.Barbarian;
			case RaceType.Dwarf:
				return this.Dwarf;
			case RaceType.Halfling:
				return this.Halfling;
			case RaceType.DarkElf:
				return this.DarkElf;
			case RaceType.HighElf:
				return this.HighElf;
			case RaceType.WoodElf:
				return this.WoodElf;
			case RaceType.Gnome:
				return this.Gnome;
			case RaceType.Vampire:
				return this.Vampire;
			case RaceType.Drooge:
				return this.Drooge;
			case RaceType.Goblin:
				return this.Goblin;
			case RaceType.Hobgoblin:
				return this.Hobgoblin;
			case RaceType.Krolv:
				return this.Krolv;
			case RaceType.Kobold:
				return this.Kobold;
			case RaceType.Ogre:
				return this.Ogre;
			case RaceType.Hissling:
				return this.Hissling;
			case RaceType.Dragonite:
				return this.Dragonite;
			case RaceType.Orc:
				return this.Orc;
			case RaceType.Werewolf:
				return this.Werewolf;
			case RaceType.Vultare:
				return this.Vultare;
			case RaceType.Minotaur:
				return this.Minotaur;
			case RaceType.Cyclops:
				return this.Cyclops;
			case RaceType.ElementalEarth:
				return this.ElementalEarth;
			case RaceType.ElementalFire:
				return this.ElementalFire;
			case RaceType.ElementalPoison:
				return this.ElementalPoison;
			case RaceType.ElementalDisease:
				return this.ElementalDisease;
			case RaceType.ElementalLightning:
				return this.ElementalLightning;
			case RaceType.ElementalCold:
				return this.ElementalCold;
			case RaceType.GolemEarth:
				return this.GolemEarth;
			case RaceType.GolemFire:
				return this.GolemFire;
			case RaceType.GolemStorm:
				return this.GolemStorm;
			case RaceType.GolemIce:
				return this.GolemIce;
			case RaceType.Huppopotamus:
				return this.Huppo;
		}
	}
}
