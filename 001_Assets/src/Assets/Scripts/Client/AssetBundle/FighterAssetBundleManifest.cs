/*
 * Maps a fighter's race, sex and armor type to an asset bundle name and an asset name inside that
 * bundle. FighterAssetBundleConfig picks the first race entry that matches, or Default if none
 * does. That entry's armor maps then give the asset name, falling back to the other sex's map when
 * the first one is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

[Serializable]
public class FighterArmorMap {
	public string Nude;
	public string Cloth;
	public string Leather;
	public string Mail;
	public string Plate;

	/// <summary>
	/// Cloth, Leather, Mail and Plate return their own field. Any other value returns Nude, or
	/// Cloth when Nude is null or empty.
	/// </summary>
	public string Get(Byte armor) {
		switch(armor) {
			case (byte)ArmorType.Cloth:
				return Cloth;
			case (byte)ArmorType.Leather:
				return Leather;
			case (byte)ArmorType.Mail:
				return Mail;
			case (byte)ArmorType.Plate:
				return Plate;
		}
		return string.IsNullOrEmpty(Nude) ? Cloth : Nude;
	}
}


[Serializable]
public class FighterRaceBundleRef {
	public RaceType Race;
	public string BundleName;
	public FighterArmorMap Default;
	public FighterArmorMap Female;

	/// <summary>
	/// The requested sex's map is tried first, and the other map only when that gives null or
	/// empty. For example, a male in Plate with an empty Default.Plate gets Female.Plate.
	/// </summary>
	public string Get(bool isFemale, Byte armor) {
		if(isFemale) {
			var asset = Female.Get(armor);
			return string.IsNullOrEmpty(asset) ? Default.Get(armor) : asset;
		}

		var ass = Default.Get(armor);
		return string.IsNullOrEmpty(ass) ? Female.Get(armor) : ass;
	}
}


[Serializable]
public class FighterAssetBundleConfig {
	public FighterRaceBundleRef Override;
	public FighterRaceBundleRef Default;
	public List<FighterRaceBundleRef> FighterBundleRefs;
	
	public string[] GetRequiredBundleNames() {
		return FighterBundleRefs.Select(b=>b.BundleName).ToArray();
	}
	
	public bool TryGet(RaceType race, SexType sex, ArmorType armor, out string bundleName, out string assetName) {
		// find the default race bundle ref
		var match = FighterBundleRefs.FirstOrDefault(b => b.Race == race);
		if(match == null) {
			match = Default;
		}
		
		// get bundle name
		bundleName = match.BundleName;		
		// get asset name
		assetName = match.Get(sex == SexType.Female, (byte)armor);
		// Always true, because a race with no entry falls back to Default.
		return true;
	}

	public bool TryGet(PitFighter fighter, out string bundleName, out string assetName) {
		return TryGet(fighter.Race, fighter.Sex, fighter.Armor.Type, out bundleName, out assetName);
	}
}
