/*
 * Caches assets loaded from asset bundles for a derived loader and records which bundles it has
 * asked the AssetBundleManager to load. A subclass polls TryLoadAsset with a bundle and asset
 * name. The first call creates a bundle load request, later calls return false until that request
 * is done, and then the asset is pulled from the bundle and stored under a "bundle:asset" key.
 * Dispose asks the manager to unload every bundle this loader requested, releasing the reference
 * each request took.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarator.Unity.AssetBundles
{
    public abstract class AssetBundleAssetLoaderBase : IDisposable
    {
        /// <summary>
        /// Keyed by GetObjectKey; holds assets already found so repeat lookups skip the bundle.
        /// </summary>
        private readonly Dictionary<string, UnityEngine.Object> _cachedAssets = new Dictionary<string, UnityEngine.Object>();
        /// <summary>
        /// One request per bundle name, exactly as the caller passed it; these keys are what
        /// Dispose unloads.
        /// </summary>
        private readonly Dictionary<string, LoadAssetBundleRequest> _bundleRequests = new Dictionary<string, LoadAssetBundleRequest>();

        //------------------------------------------------------------------------
        // Public Properties --
        //------------------------------------------------------------------------
        public int cachedObjectCount  { get { return _cachedAssets.Count; } }
        public string[] referencedBundleNames { get { return _bundleRequests.Values.Select(p => p.bundleName).ToArray(); } }
        public int referencedBundleCount  { get { return _bundleRequests.Count; } }

        //------------------------------------------------------------------------
        // Constructors --
        //------------------------------------------------------------------------
        protected AssetBundleAssetLoaderBase() { }

        //------------------------------------------------------------------------
        // Public Methods --
        //------------------------------------------------------------------------
        protected bool TryLoadAsset<T>(string bundleName, string assetName, out T asset) where T : UnityEngine.Object
        {
            // The return value tells the caller whether to stop polling, not whether an asset was
            // found. True comes back on a cache hit, once the bundle request is done (the asset
            // may still be null if the bundle lacks it), or when the manager knows no such bundle.
            // False means the bundle is still loading or its request was just created.
            asset = null;

            var key = GetObjectKey(bundleName, assetName);

            UnityEngine.Object cached;
            if (_cachedAssets.TryGetValue(key, out cached))
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase.TryLoadAsset", string.Format("Returning cached object for {0}:{1}", bundleName, assetName)));
                // as T yields null when the cached object has another type, so asking for the same
                // key with a different T returns true with a null asset.
                asset = cached as T;
                return true;
            }

            LoadAssetBundleRequest request;

            if (_bundleRequests.TryGetValue(bundleName, out request))
            {
                // Nothing can be read while the bundle is still downloading, so the caller just
                // polls again.
                if (!request.isDone)
                {
                    return false;
                }

                Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase.TryLoadAsset", string.Format("Trying to get asset from bundle for {0}:{1}", bundleName, assetName)));
                if (request.TryGetAsset(assetName, out asset))
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase.TryLoadAsset", "Adding asset to loader cache: [" + bundleName + ":" + assetName + "]"));
                    // Only found assets are cached, so a missing asset is looked up in the bundle
                    // again on each call.
                    _cachedAssets.Add(key, asset as UnityEngine.Object);
                }
                return true;
            }
            else
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase", string.Format("Creating bundle load request for {0}", bundleName)));
                // LoadAssetBundle takes a reference on the bundle and its dependencies; this
                // loader releases it only in Dispose.
                request = AssetBundleManager.Instance.LoadAssetBundle(bundleName);
                if (null != request)
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase.TryLoadAsset", "Adding bundle request: [" + bundleName + "]"));
                    _bundleRequests.Add(bundleName, request);
                }
                else
                {
                    // The manager has no bundle of this name, so no request is stored and a later
                    // call will ask the manager again.
                    return true;
                }
            }

            return false;
        }

        //------------------------------------------------------------------------
        protected static string GetObjectKey(string bundleName, string assetName)
        {
            // e.g. bundle "ui" and asset "button" give the key "ui:button".
            return bundleName + ":" + assetName;
        }

        //------------------------------------------------------------------------
        // IDisposable --
        //------------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
        }

        //------------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Keys are copied first. The dictionary is not cleared here, so each stored
                // request gets one UnloadAssetBundle call with unloadAllAssets false, and assets
                // already taken from the bundle stay loaded when it unloads.
                var keys = _bundleRequests.Keys.ToArray();
                for (int i = 0; i < keys.Length; ++i)
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleAssetLoaderBase.Dispose", "Unloading bundle request: [" + keys[i] + "]"));
                    AssetBundleManager.Instance.UnloadAssetBundle(keys[i], false);
                }
            }
        }
    }
}
