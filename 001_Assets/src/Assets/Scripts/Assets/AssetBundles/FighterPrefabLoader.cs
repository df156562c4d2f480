/*
 * Turns a fighter's race, sex and armor into a PitCharacter prefab loaded from an asset bundle,
 * falling back to a prefab given at construction. The PitFighter overload maps a missing armor to
 * ArmorType.NULL and then calls the explicit overload, which does the lookup and the load.
 */
using System;
using Brarator.Unity.AssetBundles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

public class FighterPrefabLoader : AssetBundleAssetLoaderBase
{
    private readonly FighterAssetBundleConfig _bundleConfig;
    private readonly PitCharacter _prefFallback;

    public FighterPrefabLoader(FighterAssetBundleConfig bundleConfig, PitCharacter prefFallback)
    {
        _bundleConfig = bundleConfig;
        _prefFallback = prefFallback;
    }

    public bool TryLoadFighter(RaceType race, SexType sex, ArmorType armor, out PitCharacter prefab)
    {
        // The fallback is assigned before anything else. Even a false return (no config entry,
        // failed load or caught exception) leaves a usable prefab in the out value.
        prefab = _prefFallback;
        try
        {
            string bundlename;
            string assetname;
            if (_bundleConfig.TryGet(race, sex, armor, out bundlename, out assetname))
            {
                GameObject go;
                if (TryLoadAsset(bundlename, assetname, out go))
                {
                    // The load reported success but returned no object. This path still returns
                    // true with the fallback, unlike a failed load, which returns false.
                    if (null == go)
                    {
                        Debug.LogError("Missing Fighter Prefab for " + sex + " " + race + " " + armor);
                        prefab = _prefFallback;
                        return true;
                    }

                    prefab = go.GetComponent<PitCharacter>();
                    if (null == prefab)
                    {
                        Debug.LogError("PitCharacter component not found on prefab object: " + go.name);
                        prefab = _prefFallback;
                    }
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return false;
    }

    public bool TryLoadFighter(PitFighter fighter, out PitCharacter prefab)
    {
        ArmorType armor = fighter.Armor == null ? ArmorType.NULL : fighter.Armor.Type;
        return TryLoadFighter(fighter.Race, fighter.Sex, armor, out prefab);
    }

    public PitCharacter GetFallbackInstance()
    {
        return _prefFallback;
    }
}
