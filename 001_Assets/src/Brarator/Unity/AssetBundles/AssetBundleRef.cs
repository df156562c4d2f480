/*
 * Tracks one asset bundle: its name and hash from the manifest, its load state, links to the
 * bundles it directly depends on, and a reference count. Increments and decrements walk the
 * dependency graph recursively, so taking a reference on a bundle takes one on each dependency as
 * well. Loaded bundle data arrives through SetBundle, which keeps it only while references remain.
 * When a count drops to zero, the held AssetBundle is unloaded and the ref returns to NotLoaded.
 */
using System.Linq;
using Brarator.Unity.SbWww;
using UnityEngine;

namespace Brarator.Unity.AssetBundles
{
    public class AssetBundleRef
    {
        public enum AssetBundleStatus
        {
            Null,

            /// <summary>
            /// Bundle load has not been requested
            /// </summary>
            NotLoaded,

            /// <summary>
            /// Bundle load requested and in progress
            /// </summary>
            Loading,

            /// <summary>
            /// Bundle loaded successfully
            /// </summary>
            Loaded,

            /// <summary>
            /// Bundle load failed
            /// </summary>
            LoadError
        }

        //------------------------------------------------------------------------
        // Public Properties --
        //------------------------------------------------------------------------
        public AssetBundleStatus state { get; private set; }

        /// <summary>
        /// Builds a fresh array on each call, in dictionary order.
        /// </summary>
        public AssetBundleRef[] dependencies { get { return _myDependencies.Values.ToArray(); } }
        public bool isLoading { get { return AssetBundleStatus.Loading == state; } }
        public bool isLoaded { get { return AssetBundleStatus.Loaded == state; } }
        public bool isReady
        {
            get
            {
                // Ready means this bundle is loaded and, recursively, every dependency is loaded
                // too.
                if (!isLoaded)
                {
                    return false;
                }

                return _myDependencies.All(d => d.Value.isLoaded && d.Value.isReady);
            }
        }

        /// <summary>
        /// Asks Unity's cache whether this exact name and hash version is stored.
        /// </summary>
        public bool isCached { get { return Caching.IsVersionCached(this.name, this.hash); } }

        public string name { get; private set; }

        public Hash128 hash { get; private set; }

        //The bundle reference count that will be incremented by each bundle request
        public int refCount { get; private set; }

        /// <summary>
        /// Set by SetBundle while refCount is above zero; cleared when the count reaches zero, when
        /// a null bundle arrives, or when Reset runs.
        /// </summary>
        private AssetBundle _myBundle;

        /// <summary>
        /// Direct dependencies keyed by bundle name; SetDependency ignores a name already present.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, AssetBundleRef> _myDependencies = new System.Collections.Generic.Dictionary<string, AssetBundleRef>();


        //------------------------------------------------------------------------
        public AssetBundleRef(string bundleName, Hash128 bundleHash)
        {
            this.name = bundleName;
            this.hash = bundleHash;
            this.state = AssetBundleStatus.NotLoaded;
            this.refCount = 0;
        }

        //------------------------------------------------------------------------
        public void Reset(bool unloadAssets)
        {
            // Drains the count one step at a time. Each step also decrements every dependency, so
            // a shared dependency loses one reference per step.
            while (0 < refCount)
            {
                DecRefCount(this, unloadAssets);
            }
        }

        //------------------------------------------------------------------------
        public string[] GetDependencyNames()
        {
            return _myDependencies.Keys.ToArray();
        }

        //------------------------------------------------------------------------
        public bool HasDependency(string depName)
        {
            return _myDependencies.ContainsKey(depName);
        }

        //------------------------------------------------------------------------
        public void SetDependency(AssetBundleRef depRef)
        {
            if(!_myDependencies.ContainsKey(depRef.name))
            {
                _myDependencies.Add(depRef.name, depRef);
            }
        }

        //------------------------------------------------------------------------
        public T LoadAsset<T>(string assetName) where T : Object
        {
            // Returns null until SetBundle has put this ref in the Loaded state.
            if(!isLoaded)
            {
                return null;
            }

            // Force blocking load of the asset if it has not been loaded yet.
            return _myBundle.LoadAsset<T>(assetName);
        }

        //------------------------------------------------------------------------
        public void IncRefCount()
        {
            IncRefCount(this);
        }

        //------------------------------------------------------------------------
        private static void IncRefCount(AssetBundleRef bundleRef)
        {
            // Dependencies are counted before the bundle itself. A dependency reached by two paths
            // is counted once per path: if A needs B and C, and B also needs C, one call on A
            // raises A and B by 1 and C by 2. DecRefCount walks the same paths, so the counts
            // balance.
            var deps = bundleRef.dependencies;
            for (int i = 0; i < deps.Length; ++i)
            {
                IncRefCount(deps[i]);
            }

            ++bundleRef.refCount;
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.IncRefCount", bundleRef.name + ":" + bundleRef.refCount));
            // Only NotLoaded becomes Loading; Loaded and LoadError states are kept.
            if (AssetBundleStatus.NotLoaded == bundleRef.state)
            {
                bundleRef.state = AssetBundleStatus.Loading;
            }
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.IncRefCount", bundleRef.name + ":" + bundleRef.refCount + " state:" + bundleRef.state));
        }

        //------------------------------------------------------------------------
        private static void DecRefCount(AssetBundleRef bundleRef, bool unloadAssets)
        {
            // At zero the call returns without touching dependencies either.
            if (0 >= bundleRef.refCount)
            {
                return;
            }
            --bundleRef.refCount;
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.DecRefCount", bundleRef.name + ":" + bundleRef.refCount));

            // The last reference unloads the held bundle and returns the ref to NotLoaded, so a
            // later IncRefCount starts a fresh load.
            if (0 == bundleRef.refCount)
            {
                if(null != bundleRef._myBundle)
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.DecRefCount", "Unloading AssetBundle [" + bundleRef.name + "] refCount:" + bundleRef.refCount + " with all assets [" + unloadAssets + "]"));
                    bundleRef._myBundle.Unload(unloadAssets);
                    bundleRef._myBundle = null;
                }

                bundleRef.state = AssetBundleStatus.NotLoaded;
            }
            // Dependencies are decremented on every call, not only when this count reaches zero,
            // mirroring IncRefCount.
            var deps = bundleRef.dependencies;
            for (int i = 0; i < deps.Length; ++i)
            {
                DecRefCount(deps[i], unloadAssets);
            }
        }

        //------------------------------------------------------------------------
        public void SetBundle(AssetBundle bundle)
        {
            // A null bundle is treated as a failed load: one reference is released (on
            // dependencies too), any held bundle is unloaded with its assets, and the state ends
            // as LoadError even if the decrement had set NotLoaded.
            if (null == bundle)
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.SetBundle", "SetBundle passed null"));
                DecRefCount(this, false);
                if(null != _myBundle)
                {
                    _myBundle.Unload(true);
                    _myBundle = null;
                }
                state = AssetBundleStatus.LoadError;
                return;
            }


            // Every reference was released before the data arrived, so the new bundle is unloaded
            // straight away instead of being kept.
            if (0 == refCount)
            {
                if (null != _myBundle)
                {
                    Debug.LogException(new System.Exception(SbUnityLogger.LogFormat("AssetBundleRef.SetBundle", "refCount == 0 however _myBundle != null in AssetBundleRef [" + this.name + "]")));
                    _myBundle.Unload(true);
                }
                bundle.Unload(true);
                state = AssetBundleStatus.NotLoaded;
                return;
            }

            _myBundle = bundle;
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.SetBundle", "Setting AssetBundle " + bundle.name + " state set to [LOADED]"));
            state = AssetBundleStatus.Loaded;
        }

        //------------------------------------------------------------------------
        public void Unload(bool unloadAllAssets)
        {
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.Unlaod", "Unloading AssetBundle [" + this.name + "] refCount: [" + refCount + "]"));
            // Releases one reference; the bundle itself unloads only when the count reaches zero.
            DecRefCount(this, unloadAllAssets);
        }

        //------------------------------------------------------------------------
        public void Reset()
        {
            // Unlike Reset(bool), this zeroes the count directly without touching dependencies and
            // always unloads with all assets.
            if (null != _myBundle)
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleRef.Reset", "Unloading AssetBundle [" + _myBundle + "] with all assets"));
                _myBundle.Unload(true);
                _myBundle = null;
            }
            refCount = 0;
            state = AssetBundleStatus.NotLoaded;
        }
    }
}
