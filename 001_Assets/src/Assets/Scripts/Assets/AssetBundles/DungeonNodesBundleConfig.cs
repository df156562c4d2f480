/*
 * Maps a dungeon node to the asset bundle and builder asset that draw it. An unexplored node gets
 * the unexplored builder from the default bundle. Any other node uses the first ref whose map
 * equals the node's map, which gives the bundle and a weather-specific asset. A node with no
 * matching ref falls back to the default builder. TryGet returns false only for a null node.
 */
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;

[System.Serializable]
public class DungeonNodesBundleConfig
{
    public string defaultBundleName;
    public string defaultBuilderName;
    public string unexploredBuilderName;

    public List<DungeonNodeBundleRef> dungeonBuilderRefs;

    public string[] GetRequiredBundleNames()
    {
        // Distinct applies only to the refs. defaultBundleName is appended afterwards, so it can
        // appear twice if a ref names the same bundle.
        List<string> requiredBundles = dungeonBuilderRefs.Select(b => b.bundleName).Distinct().ToList();
        requiredBundles.Add(defaultBundleName);

        return requiredBundles.ToArray();
    }

    public bool TryGet(DungeonNode node, out string bundleName, out string assetName)
    {
        bundleName = string.Empty;
        assetName = string.Empty;
        if (node == null) return false;
        if (node.Client.Status == DungeonNodeStatus.Unexplored)
        {
            // Get the unexplored builder.
            bundleName = defaultBundleName;
            assetName = unexploredBuilderName;
            return true;
        }

        DungeonNodeBundleRef bundle = dungeonBuilderRefs.FirstOrDefault(b => b.map == node.Map);
        if (bundle == null)
        {
            // Get the default builder.
            bundleName = defaultBundleName;
            assetName = defaultBuilderName;
            return true;
        }

        bundleName = bundle.bundleName;
        assetName = bundle.Get(node.Weather);
        return true;
    }
}
