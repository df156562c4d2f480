/*
 * Builds one AssetBundleRef from an AssetBundleManifest for every bundle name and links each to
 * the refs of its direct dependencies. A name shared by several bundles therefore maps to a single
 * ref object. Lookup is by exact name, and Clear resets and removes every ref.
 */
using System.Linq;
using UnityEngine;

namespace Brarator.Unity.AssetBundles
{
    public class AssetBundleRefCollection
    {
        private readonly System.Collections.Generic.Dictionary<string, AssetBundleRef> _bundleRefs = new System.Collections.Generic.Dictionary<string, AssetBundleRef>();

        //------------------------------------------------------------------------
        // Properties --
        //------------------------------------------------------------------------
        public int Count { get { return _bundleRefs.Count; } } 

        //------------------------------------------------------------------------
        // Constructors --
        //------------------------------------------------------------------------
        public AssetBundleRefCollection(AssetBundleManifest manifest)
        {
            BuildFromManifest(manifest);
        }

        public bool TryGetBundleRef(string name, out AssetBundleRef bundleRef)
        {
            return _bundleRefs.TryGetValue(name, out bundleRef);
        }

        //------------------------------------------------------------------------
        public void Clear()
        {
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRefCollection.Rebuild", "Clearing AssetBundleRef collection"));
            // Keys are copied first because removing entries while enumerating the live key
            // collection would throw.
            var keys = _bundleRefs.Keys.ToArray();
            for (int i = 0; i < keys.Length; ++i)
            {
                // The parameterless Reset unloads with all assets and zeroes the count.
                _bundleRefs[keys[i]].Reset();
                _bundleRefs.Remove(keys[i]);
            }
        }

        //------------------------------------------------------------------------
        private void BuildFromManifest(AssetBundleManifest manifest)
        {
            var bundleNames = manifest.GetAllAssetBundles();
            for (int i = 0; i < bundleNames.Length; ++i)
            {
                CreateBundleRef(manifest, bundleNames[i]);
            }
        }

        //------------------------------------------------------------------------
        private AssetBundleRef CreateBundleRef(AssetBundleManifest manifest, string bundleName)
        {
            AssetBundleRef existingRef;
            // A dependency may already exist from an earlier bundle's recursion; reusing it keeps
            // one shared ref per name.
            if (_bundleRefs.TryGetValue(bundleName, out existingRef))
            {
                return existingRef;
            }

            var hash = manifest.GetAssetBundleHash(bundleName);
            var bundleRef = new AssetBundleRef(bundleName, hash);
            // The ref is added before its dependencies are walked, so a name met again during its
            // own recursion returns this ref instead of recursing further.
            _bundleRefs.Add(bundleName, bundleRef);

            // Only direct dependencies are linked here; deeper ones are linked when each
            // dependency builds its own ref.
            var deps = manifest.GetDirectDependencies(bundleName);
            for (int i = 0; i < deps.Length; ++i)
            {
                var depRef = CreateBundleRef(manifest, deps[i]);
                if (!bundleRef.HasDependency(deps[i]))
                {
                    bundleRef.SetDependency(depRef);
                }
            }

            return bundleRef;
        }
    }
}
