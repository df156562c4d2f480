namespace Brarator.Unity.AssetBundles
{
    /// <summary>
    /// The caller's side of AssetBundleManager.LoadAssetBundle: done once the bundle and its
    /// dependencies are loaded, or once the load has failed.
    /// </summary>
    public class LoadAssetBundleRequest
    {
        private readonly AssetBundleRef _bundleRef;

        public LoadAssetBundleRequest(AssetBundleRef bundleRef)
        {
            _bundleRef = bundleRef;
        }

        public string bundleName { get { return _bundleRef.name; } }

        public bool isDone { get { return _bundleRef.isReady || (!_bundleRef.isLoading && !_bundleRef.isLoaded); } }

        public bool TryGetAsset<T>(string assetName, out T asset) where T : UnityEngine.Object
        {
            asset = _bundleRef.LoadAsset<T>(assetName);
            return null != asset;
        }
    }
}
