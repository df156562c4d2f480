/*
 * Gathers the asset bundle names that the fighter and dungeon-node configurations need into one
 * array. Duplicates from both lists are removed with Distinct, so each bundle name appears once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DireAssetBundleIndex : ScriptableObject
{
    public FighterAssetBundleConfig fighterBundleConfig;
    public DungeonNodesBundleConfig dungeonNodesBundleConfig;

    public string[] GetRequiredBundleNames()
    {
        List<string> requiredBundles = new List<string>();

        requiredBundles.AddRange(fighterBundleConfig.GetRequiredBundleNames());
        requiredBundles.AddRange(dungeonNodesBundleConfig.GetRequiredBundleNames());

        return requiredBundles.Distinct().ToArray();
    }
}
