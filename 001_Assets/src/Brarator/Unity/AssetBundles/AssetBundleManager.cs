/*
 * Downloads the asset bundle manifest, builds a reference-counted table of the bundles it lists,
 * and serves load and unload requests for those bundles through a web request job queue. On start,
 * an init coroutine retries the manifest download until one parses, falling back to a copy saved
 * in persistent storage when the download errors. It then queues downloads for every bundle not
 * marked with the "nm" prefix and publishes progress until the set is done or playable.
 * LoadAssetBundle and UnloadAssetBundle raise and lower reference counts on the bundle refs, and
 * loads queue jobs for unloaded dependencies first. TryClearCache tears all of this down, wipes
 * Unity's bundle cache and the saved manifest, then runs init again.
 */
using System;
using System.Collections;
using System.IO;
using Brarator.Unity.SbWww;
using UnityEngine;

namespace Brarator.Unity.AssetBundles
{
    public class AssetBundleManager : SbManager<AssetBundleManager>
    {
        /// <summary>
        /// Where the current manifest came from: UsingLatest after a good download, UsingBackup
        /// when the download failed and the saved copy was read, and Fail_Retry while neither
        /// parsed and a new download is pending.
        /// </summary>
        public enum AssetBundleManagerManifestStatus
        {
            NotInitialized,
            UsingLatest,
            UsingBackup,
            Fail_Retry
        }
        /// <summary>
        /// Ready is set once a manifest parses and the bundle ref table is built; Reset_Coroutine
        /// puts it back to NotInitialized.
        /// </summary>
        public enum AssetBundleManagerStatus
        {
            NotInitialized,
            DownloadingManifest,
            Ready
        }

        /// <summary>
        /// Bundles whose name has this as an underscore-separated part before the last one are left
        /// out of the startup download; see BundleNameHasPrefix.
        /// </summary>
        public const string BUNDLE_NAME_PREFIX_NOT_MANDATORY = "nm";

        /// <summary>
        /// Saved manifest bytes live at persistentDataPath/&lt;PlatformName&gt;.bytes. Each
        /// successful parse rewrites this file, and a cache reset deletes it.
        /// </summary>
        public static string BackupManifestFilePath { get { return UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + SbConfigManager.PlatformName + ".bytes"; } }

        public AssetBundleManagerManifestStatus manifestStatus { get; private set; }
        public AssetBundleManagerStatus status { get; private set; }

        public bool isManifestLoaded { get { return null != myManifest; } }
        /// <summary>
        /// Copied from the startup download request each frame until that loop in Init_Coroutine
        /// ends.
        /// </summary>
        public bool isPlayable { get; private set; }
        public float bundleDownloadProgress { get; private set; }

        //--------------------------------------------------------------------
        protected SbWebRequestJobQueue myJobQueue;
        /// <summary>
        /// Null until the first manifest parses, so LoadAssetBundle, UnloadAssetBundle and
        /// DownloadAllManifestBundles depend on status being Ready. Each manifest download replaces
        /// it with a fresh table.
        /// </summary>
        protected AssetBundleRefCollection myAssetBundles;
        protected AssetBundleManifest myManifest;

        private Coroutine _initCoroutine;
        private AssetBundleManagerFileHelper _fileHandler;
        /// <summary>
        /// These are re-entry guards: each coroutine exits at once if its flag is already set, so
        /// overlapping calls don't run two resets, inits or manifest downloads together.
        /// </summary>
        private bool _isResetInProgress = false;
        private bool _initIsRunning;
        private bool _isManifestLoading;

        protected override void OnManagerAwake()
        {
            status = AssetBundleManagerStatus.NotInitialized;
            _fileHandler = new AssetBundleManagerFileHelper();
            myJobQueue = new SbWebRequestJobQueue();
            // The queue must exist and be running before OnManagerStart's init, which queues
            // bundle downloads on it.
            myJobQueue.Start(this);
        }

        //--------------------------------------------------------------------
        protected override void OnManagerStart()
        {
            // The handle is kept so a cache reset can stop init midway.
            _initCoroutine = StartCoroutine(Init_Coroutine());
        }

        //--------------------------------------------------------------------
        protected override void OnManagerDestroy()
        {
            
        }

        //--------------------------------------------------------------------
        protected override void OnManagerUpdate()
        {
            
        }

        //--------------------------------------------------------------------
        public void TryClearCache()
        {
            if (_isResetInProgress)
            {
                return;
            }

            // Passing true makes the reset run init again once it finishes.
            StartCoroutine(Reset_Coroutine(true));
        }

        //--------------------------------------------------------------------
        private IEnumerator Reset_Coroutine(bool initAfterReset)
        {
            if (_isResetInProgress)
            {
                yield break;
            }
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Reset_Coroutine", "Start"));
            // Set before the first yield, so a second call in the same frame already sees it and
            // exits.
            _isResetInProgress = true;
            yield return new WaitForEndOfFrame();

            if (null != _initCoroutine)
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Reset_Coroutine", "Init is in progress, stopping."));
                // StopCoroutine skips the rest of Init_Coroutine, including its final flag reset,
                // so _initIsRunning is cleared here; otherwise the restarted init would exit
                // immediately.
                StopCoroutine(_initCoroutine);
                _initCoroutine = null;
                _initIsRunning = false;
            }

            // The queue is stopped and polled once per real-time second until it leaves the
            // Stoping state; real-time waits keep this moving even when Time.timeScale is zero.
            myJobQueue.Stop(true);
            while (JobQueueStatus.Stoping == myJobQueue.status)
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Reset_Coroutine", "Waiting for job queue to stop"));
                yield return new WaitForSecondsRealtime(1);
            }

            // Deleting the saved manifest means the next init cannot fall back to the manifest
            // from before the reset.
            DeleteBackupManifestData();

            yield return new WaitForEndOfFrame();
            myManifest = null;
            status = AssetBundleManagerStatus.NotInitialized;
            manifestStatus = AssetBundleManagerManifestStatus.NotInitialized;
            if (null != myAssetBundles)
            {
                // Clear resets each ref, unloading its bundle with all assets, and empties the
                // table.
                myAssetBundles.Clear();
            }

            // Sizes are divided by 1,000,000, so 2,500,000 bytes logs as about 2.5 MB; zero or
            // negative values log a fixed 0.0 MB.
            Debug.Log(Caching.spaceFree > 0 ? SbUnityLogger.LogFormat("Before Clear", "Space free before clear: " + (Caching.spaceFree / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("Before Clear", "Space free before clear: 0.0 MB"));
            Debug.Log(Caching.spaceOccupied > 0 ? SbUnityLogger.LogFormat("Before Clear", "Space occupied: " + (Caching.spaceOccupied / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("Before Clear", "Space occupied: 0.0 MB"));
            Debug.Log(Caching.maximumAvailableDiskSpace > 0 ? SbUnityLogger.LogFormat("Before Clear", "Max avaliable disk space: " + (Caching.maximumAvailableDiskSpace / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("Before Clear", "Max avaliable disk space: 0.0 MB"));

            // Unity's bundle cache is wiped, then the coroutine waits a frame at a time until
            // Caching.ready reports it usable again.
            Caching.CleanCache();
            while (!Caching.ready)
            {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log(Caching.spaceFree > 0 ? SbUnityLogger.LogFormat("After Clear", "Space free before clear: " + (Caching.spaceFree / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("After Clear", "Space free before clear: 0.0 MB"));
            Debug.Log(Caching.spaceOccupied > 0 ? SbUnityLogger.LogFormat("After Clear", "Space occupied: " + (Caching.spaceOccupied / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("After Clear", "Space occupied: 0.0 MB"));
            Debug.Log(Caching.maximumAvailableDiskSpace > 0 ? SbUnityLogger.LogFormat("After Clear", "Max avaliable disk space: " + (Caching.maximumAvailableDiskSpace / 1000000f).ToString("N") + " MB") : SbUnityLogger.LogFormat("After Clear", "Max avaliable disk space: 0.0 MB"));

            yield return new WaitForEndOfFrame();
            // The old queue was stopped above, so a new one is created and started for the init
            // that follows.
            myJobQueue = new SbWebRequestJobQueue();
            myJobQueue.Start(this);

            yield return new WaitForEndOfFrame();
            if (initAfterReset)
            {
                // Stored so a later reset can stop this run too.
                _initCoroutine = StartCoroutine(Init_Coroutine());

            }
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Reset_Coroutine", "Complete"));
            _isResetInProgress = false;
        }

        //------------------------------------------------------------------------
        public void DownloadManifest()
        {
            // If a manifest download is already running, the new coroutine exits right away.
            StartCoroutine(DownloadManifest_Coroutine());
        }

        //------------------------------------------------------------------------
        private DownloadAllAssetBundlesRequest DownloadAllManifestBundles()
        {
            // Builds one aggregate request from individual download jobs. A bundle is skipped when
            // its name carries the "nm" part, when a job for its URL is already queued, or when
            // the ref table has no entry for it.
            var allBundleNames = myManifest.GetAllAssetBundles();
            var request = new DownloadAllAssetBundlesRequest();
            for (int i = 0; i < allBundleNames.Length; ++i)
            {
                // e.g. "nm_sounds" splits into "nm" and "sounds" and is skipped; "sounds_nm" and a
                // plain "nm" are not, because the last part is never compared.
                if (BundleNameHasPrefix(allBundleNames[i], BUNDLE_NAME_PREFIX_NOT_MANDATORY))
                {
                    continue;
                }

                var uri = SbConfigManager.GetAssetBundleUrl(allBundleNames[i]);
                if (myJobQueue.HasJobFor(uri))
                {
                    continue;
                }

                AssetBundleRef bundleRef;
                if (!myAssetBundles.TryGetBundleRef(allBundleNames[i], out bundleRef))
                {
                    Debug.Log(SbUnityLogger.LogFormat("DownloadManifestBundles", "No BundleRef fourn for " + allBundleNames[i]));
                    continue;
                }

                Debug.Log(SbUnityLogger.LogFormat("DownloadManifestBundles", "Creating download job for: " + uri));
                var job = myJobQueue.DownloadAssetBundle(uri, bundleRef, true);
                request.AddDownloadJob(job);
            }

            return request;
        }

        //------------------------------------------------------------------------
        public LoadAssetBundleRequest LoadAssetBundle(string bundleName)
        {
            // Lowercased before the table lookup, so "UI_Main" and "ui_main" reach the same ref.
            bundleName = bundleName.ToLower();
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.LoadAssetBundle", myJobQueue.GetAllJobNames()));

            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.LoadAssetBundle", "Loading Bundle: " + bundleName + " total job count: " + myJobQueue.TotalJobCount));
            AssetBundleRef bundleRef;
            if (!myAssetBundles.TryGetBundleRef(bundleName, out bundleRef))
            {
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.LoadObject", "No AssetBundleRef found for: " + bundleName));
                // For an unknown name no count is taken and callers get null, which
                // AssetBundleAssetLoaderBase treats as final.
                return null;
            }

            // The count is taken before checking isLoaded, so every returned request holds one
            // reference on the bundle and on each dependency until UnloadAssetBundle releases it;
            // a NotLoaded ref also moves to Loading here.
            bundleRef.IncRefCount();

            LoadAssetBundleRequest assetBundleRequest;
            // A bundle already in the Loaded state needs no download jobs.
            if (bundleRef.isLoaded)
            {
                assetBundleRequest = new LoadAssetBundleRequest(bundleRef);
                return assetBundleRequest;
            }

            assetBundleRequest = new LoadAssetBundleRequest(bundleRef);
            // Queues downloads for this bundle, with any not-yet-loaded dependencies queued ahead
            // of it.
            CreateLoadJobsForBundleAndDependencies(bundleRef, myJobQueue);

            return assetBundleRequest;
        }

        //------------------------------------------------------------------------
        public void UnloadAssetBundle(string bundleName, bool unloadAllAssets)
        {
            bundleName = bundleName.ToLower();
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.UnloadAssetBundle", "Unloading AssetBundle [" + bundleName + "]"));

            AssetBundleRef bundleRef;
            if (!myAssetBundles.TryGetBundleRef(bundleName, out bundleRef))
            {
                return;
            }
            // Lowers the count on the bundle and its dependencies; a bundle unloads only when its
            // count reaches zero. Unknown names are ignored.
            bundleRef.Unload(unloadAllAssets);
        }

        //------------------------------------------------------------------------
        private static void CreateLoadJobsForBundleAndDependencies(AssetBundleRef bundleRef, SbWebRequestJobQueue jobQueue)
        {
            // The walk is depth-first: each unloaded dependency's own dependencies are queued
            // before it, and the bundle itself goes last. e.g. with A needing B and B needing C,
            // none loaded, jobs go in as C, B, A. A bundle already loaded stops the descent.
            if (bundleRef.isLoaded)
            {
                return;
            }

            var deps = bundleRef.dependencies;
            for (int i = 0; i < deps.Length; ++i)
            {
                if (deps[i].isLoaded)
                {
                    continue;
                }
                var uri = SbConfigManager.GetAssetBundleUrl(deps[i].name);
                CreateLoadJobsForBundleAndDependencies(deps[i], jobQueue);
            }

            var url = SbConfigManager.GetAssetBundleUrl(bundleRef.name);
            jobQueue.DownloadAssetBundle(url, bundleRef);
        }

        //------------------------------------------------------------------------
        // Init Coroutine --
        //------------------------------------------------------------------------
        private IEnumerator Init_Coroutine()
        {
            if (_initIsRunning)
            {
                yield break;
            }

            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Init_Coroutine", "Start"));
            _initIsRunning = true;

            yield return new  WaitForEndOfFrame();

            // Repeats until a manifest parses, pausing 3 seconds of scaled time between failed
            // attempts.
            do
            {
                yield return StartCoroutine(DownloadManifest_Coroutine());

                if (!isManifestLoaded)
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Init_Coroutine", "Could not load manifest, will retry in 3 seconds"));
                    yield return new WaitForSeconds(3);
                }
            }
            while (!isManifestLoaded);

            // Needs the manifest and ref table that the loop above just produced.
            var req = DownloadAllManifestBundles();
            // Progress and isPlayable are copied every frame. The loop ends once the set is done
            // or already playable, after which this coroutine no longer updates
            // bundleDownloadProgress.
            do
            {
                yield return new WaitForEndOfFrame();
                bundleDownloadProgress = req.progress;
                isPlayable = req.isPlayable;
            }
            while (!req.isDone && !req.isPlayable);

            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.Init_Coroutine", "Complete"));

            // Frees memory left unused after the startup downloads.
            Resources.UnloadUnusedAssets();
            GC.Collect();

            _initIsRunning = false;
        }

        //--------------------------------------------------------------------
        // Download Manifest Coroutine --
        //--------------------------------------------------------------------
        private IEnumerator DownloadManifest_Coroutine()
        {
            manifestStatus = AssetBundleManagerManifestStatus.NotInitialized;
            if (_isManifestLoading)
            {
                yield break;
            }
            // Cleared only at the end, after a manifest has parsed.
            _isManifestLoading = true;
            yield return new WaitForEndOfFrame();

            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DownloadManifest", "Starting"));

            // Wait for caching to be ready.
            if (Caching.enabled)
            {
                // When caching is on, the download waits until Unity's cache reports ready.
                while (!Caching.ready)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            var manifestUrl = SbConfigManager.GetAssetBundleManifestUrl().ToLower();
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DownloadManifest", "Manifest URL: " + manifestUrl));
            ISbDownloadRequest response = SbWebRequest.Get(manifestUrl, false);
            response.Send();
            response.SetTimeout(5);

            while (true)
            {
                yield return new WaitForEndOfFrame();

                // Polled once per frame until the request completes.
                if (!response.isDone)
                {
                    continue;
                }

                byte[] manifestData;
                if (response.isError)
                {
                    // On a failed download the saved copy is read instead; if no copy exists,
                    // manifestData stays null and the parse below is skipped.
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DownloadManifest", "Using backup. Download failed with: " + response.error));
                    TryLoadBackupManifestData(out manifestData);
                    manifestStatus = AssetBundleManagerManifestStatus.UsingBackup;
                }
                else
                {
                    manifestData = response.GetData();
                    manifestStatus = AssetBundleManagerManifestStatus.UsingLatest;
                }

                // The response is released before parsing, and a new one is created only if a
                // retry is needed.
                response.Dispose();
                response = null;

                // Any bytes that parse, whether downloaded or read from the backup, are written
                // back to the backup file before leaving the loop.
                if (null != manifestData && TryLoadManifestFromMemory(manifestData, out myManifest))
                {
                    _fileHandler.TryWriteAllBytes(BackupManifestFilePath, manifestData);
                    break;
                }
                // Neither the download nor the backup parsed, so the code waits 2 seconds and
                // sends the request again; the loop only exits through a successful parse.
                manifestStatus = AssetBundleManagerManifestStatus.Fail_Retry;
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DownloadManifest", "Could not load backup, retrying download"));
                yield return new WaitForSeconds(2);
                response = SbWebRequest.Get(manifestUrl, false);
                response.Send();
            }
            // The ref table is rebuilt from the new manifest, replacing any previous table and its
            // counts.
            myAssetBundles = new AssetBundleRefCollection(myManifest);
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DownloadManifest", "Complete"));
            status = AssetBundleManagerStatus.Ready;
            _isManifestLoading = false;
        }

        //------------------------------------------------------------------------
        private static bool TryLoadManifestFromMemory(byte[] data, out AssetBundleManifest manifest)
        {
            manifest = null;
            try
            {
                // The manifest arrives as a bundle whose object is named AssetBundleManifest. If
                // LoadFromMemory returns null, the LoadAsset call throws and lands in the catch.
                var tmp = AssetBundle.LoadFromMemory(data);
                manifest = tmp.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                // Don't destroy loaded asset(s)
                tmp.Unload(false);

                if (null == manifest)
                {
                    Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.LoadBackupManifestFromMemory", "Manifest was null"));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from loading the bytes or reading the asset is logged and reported
                // as false.
                Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.LoadBackupManifestFromMemory", ex.Message));
            }

            return false;
        }

        //------------------------------------------------------------------------
        private static bool BundleNameHasPrefix(string bundleName, string prefix)
        {
            // Only the parts before the last underscore-separated piece are checked, and the match
            // is exact and case-sensitive.
            var parts = bundleName.Split('_');
            for (int i = 0; i < parts.Length - 1; ++i)
            {
                if (string.Equals(prefix, parts[i]))
                {
                    return true;
                }
            }
            return false;
        }

        //------------------------------------------------------------------------
        private bool DeleteBackupManifestData()
        {
            Debug.Log(SbUnityLogger.LogFormat("AssetBundleManager.DeleteBackupManifestFile", string.Empty));
            // Returns true when no file exists.
            return _fileHandler.TryDelete(BackupManifestFilePath);
        }

        //------------------------------------------------------------------------
        private bool TryLoadBackupManifestData(out byte[] data)
        {
            // Returns false when the file is missing or cannot be read; data is then null.
            if (_fileHandler.TryReadAllBytes(BackupManifestFilePath, out data))
            {
                return true;
            }
            
            return false;
        }
    }

    //------------------------------------------------------------------------
    // File handler --
    //------------------------------------------------------------------------
    class AssetBundleManagerFileHelper
    {
        public AssetBundleManagerFileHelper() {}

        //--------
        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        //--------
        public bool TryDelete(string filePath)
        {
            // A missing file counts as already deleted, so the result is true.
            if (!FileExists(filePath))
            {
                return true;
            }

            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception ex)
            {
                Log("SbBasicFileHandler.TryDelete", "Error " + ex.Message + " while deleting file at: " + filePath);
                return false;
            }
        }

        //--------
        public bool TryWriteAllBytes(string filePath, byte[] data)
        {
            try
            {
                // Overwrites any existing file at that path.
                File.WriteAllBytes(filePath, data);
                return true;
            }
            catch (Exception ex)
            {
                Log("SbBasicFileHandler.TryWriteAllBytes", "Error " + ex.Message + " while deleting file at: " + filePath);
                return false;
            }
        }

        //-------
        public bool TryReadAllBytes(string filePath, out byte[] data)
        {
            data = null;
            if (!FileExists(filePath))
            {
                return false;
            }

            try
            {
                data = File.ReadAllBytes(filePath);
                return true;
            }
            catch (Exception ex)
            {
                Log("SbBasicFileHandler.TryReadAllBytes", "Error " + ex.Message + " while deleting file at: " + filePath);
                return false;
            }
        }

        //------------------------
        private static void Log(string entryTag, string message)
        {
            // Each line is prefixed with the frame number and tag, e.g. "[120][tag] - message".
            Debug.Log("[" + Time.frameCount + "][" + entryTag + "] - " + message);
        }
    }
}
