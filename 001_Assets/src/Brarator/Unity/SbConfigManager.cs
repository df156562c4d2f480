/*
 * Central client configuration manager, reached through Instance. It exposes platform flags,
 * server and asset URLs, the device identity and the persisted ClientConfig. OnManagerAwake must
 * run before the file methods, because it sets the device id, the device info and the paths that
 * loading and saving use. The config is read from config.xml on the first GetConfig and cached,
 * and callers receive the same objects, so they edit them in place and then call Save.
 * ApplyQualitySettings pushes the quality section onto Unity and onto the scene's terrains, lights
 * and cameras.
 */
using System;
using System.IO;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Logging;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Brarator.Unity
{
    public class SbConfigManager : SbManager<SbConfigManager>
    {
        /// <summary>
        /// Only IS_MOBILE and IS_ANDROID are initialised, both to true; the other flags stay false.
        /// The platform branches below read these flags, and only PlatformName also queries
        /// Application.platform.
        /// </summary>
        public static readonly bool IS_UNITY_EDITOR;
        public static readonly bool IS_WINDOWS;
        public static readonly bool IS_OSX;
        public static readonly bool IS_LINUX;
        public static readonly bool IS_iOS;
        public static readonly bool IS_DESKTOP;
        public static readonly bool IS_MOBILE = true;
        public static readonly bool IS_ANDROID = true;
        private const string _configFileName = "config.xml";
        private const string _lpFileName = "lp";
        /// <summary>
        /// One lock serialises config loading and saving with the reads and writes of the
        /// stored-password file.
        /// </summary>
        private readonly object _saveLock = new object();
        private string _configPath;
        private string _lpPath;
        /// <summary>
        /// Created on the first InternalGetConfig, then returned by reference to every caller.
        /// </summary>
        private ClientConfig _config;
        /// <summary>
        /// IsSteamDeployment only takes effect together with IS_DESKTOP, and IsOpenApk only
        /// together with IS_ANDROID.
        /// </summary>
        public bool IsSteamDeployment;
        public bool IsOpenApk;
        public string AssetBundlesOutputPath = "AssetBundles";
        public bool UseTestAssets;
        public string ClientVersion = "v1.0.0";
        public string LiveServerIp;
        public string EditorOnlyServerIp = "127.0.0.1";
        public int EditorOnlyPort = 22665;
        public int LiveServerPort = 22665;
        public string LiveAssetsUrl;
        public string TestAssetsUrl;
        public string MotdUrl;
        public string EulaUrl;
        public string GameCreditsUrl;
        public string WikiUrl;
        public string ForumsUrl;
        public string NewPlayerGuideUrl;
        public string ContactUsUrl;
        public string ArmoryUrl;

        public SbConfigManager()
        {
        }

        public static string DeviceId { get; private set; }
        public static string DeviceInfo { get; private set; }

        public static string ClientVersionIdentity
        {
            // Steam is checked before Google Play. For example, on Android with IsOpenApk false
            // this yields "GooglePlay Android v" followed by ClientVersion. It throws when there
            // is no Instance.
            get
            {
                if (Instance == null)
                    throw new NullReferenceException("SbConfigManager.Instance is null");

                if (IsSteamDistribution)
                    return "Steam " + PlatformName + " v" + Instance.ClientVersion;

                if (IsGooglePlayDistribution)
                    return "GooglePlay " + PlatformName + " v" + Instance.ClientVersion;

                return PlatformName + " v" + Instance.ClientVersion;
            }
        }

        public static bool UseInAppPurchases
        {
            get
            {
                // Through the two distribution properties, this also throws when Instance is null.
                return IsSteamDistribution || IsGooglePlayDistribution || IS_iOS;
            }
        }

        public static bool IsSteamDistribution
        {
            get
            {
                if (Instance == null)
                    throw new NullReferenceException("SbConfigManager.Instance is null");
                return IS_DESKTOP && Instance.IsSteamDeployment;
            }
        }

        public static bool IsGooglePlayDistribution
        {
            get
            {
                if (Instance == null)
                    throw new NullReferenceException("SbConfigManager.Instance is null");
                // Any Android build counts unless IsOpenApk is set.
                return IS_ANDROID && !Instance.IsOpenApk;
            }
        }

        public static int TargetFrameRate
        {
            // SbDebugInfo also uses this value: its bottleneck threshold is this rate minus 10.
            get { return IS_MOBILE ? 30 : 60; }
        }

        public static float DefaultCanvasScale
        {
            // Serves as the default for QualityConfig.CanvasScale and as the fallback of
            // GetCanvasScale.
            get { return IS_MOBILE ? 1.0f : 1.3f; }
        }

        // ReSharper disable ConvertPropertyToExpressionBody

        public static string GetAssetBundleUrl(string bundleName)
        {
            if (Instance == null)
                throw new NullReferenceException("SbConfigManager.Instance is null");
            // The root switches between the test and live URLs. The layout is
            // root/AssetBundlesOutputPath/PlatformName/bundleName, e.g.
            // root/AssetBundles/Android/ui on Android with the default output path.
            var rootUrl = Instance.UseTestAssets
                ? Instance.TestAssetsUrl
                : Instance.LiveAssetsUrl;
            return rootUrl + "/" + Instance.AssetBundlesOutputPath + "/" + PlatformName + "/" + bundleName;
        }

        public static string GetAssetBundleManifestUrl()
        {
            // The manifest bundle is named after the platform, giving
            // root/AssetBundles/Android/Android.
            return GetAssetBundleUrl(PlatformName);
        }

        public static string GetBattleMapAssetBundleUrl(string bundleSetName)
        {
            if (Instance == null)
                throw new NullReferenceException("SbConfigManager.Instance is null");
            var rootUrl = Instance.UseTestAssets
                ? Instance.TestAssetsUrl
                : Instance.LiveAssetsUrl;
            // Battle map bundles skip AssetBundlesOutputPath and use
            // root/bundleSetName/PlatformName.
            return rootUrl + "/" + bundleSetName + "/" + PlatformName;
        }

        public static string GetBattleMapAssetManifestUrl(string bundleSetName)
        {
            // Appends the platform name once more, e.g. root/set/Android/Android.
            return GetBattleMapAssetBundleUrl(bundleSetName) + "/" + PlatformName;
        }

        // ReSharper restore ConvertPropertyToExpressionBody

        public static string PlatformName
        {
            get
            {
                // The editor flag short-circuits to "Windows" whatever the host platform.
                if (IS_UNITY_EDITOR) return "Windows";
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return "Android";
                    case RuntimePlatform.IPhonePlayer:
                        return "iOS";
                    case RuntimePlatform.WebGLPlayer:
                        return "WebGL";
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXDashboardPlayer:
                        return "OSX";
                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.LinuxEditor:
                        return "Linux";
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return "Windows";
                    default:
                        // Platforms not listed fall back to the RuntimePlatform enum name.
                        return Application.platform.ToString();
                }
            }
        }

        protected override void OnManagerAwake()
        {
            // DeviceInfo is built through ClientVersionIdentity, so it needs Instance to be set by
            // this point.
            DeviceId = Android_GetDeviceId();
            DeviceInfo = ClientVersionIdentity
                             + " " + SystemInfo.deviceModel
                             + " " + SystemInfo.deviceType
                             + " " + SystemInfo.deviceName
                             + " " + SystemInfo.operatingSystem
                             + " " + SystemInfo.graphicsDeviceName;
            // Config and password paths live under persistentDataPath. Loading, saving and the
            // password methods all depend on this method having run.
            _configPath = Path.Combine(Application.persistentDataPath, _configFileName);
            _lpPath = Path.Combine(Application.persistentDataPath, _lpFileName);
        }

        protected override void OnManagerStart()
        {
            try
            {
                // Keeps the screen awake and sets cached-asset expiry to 1296000 seconds, which is
                // 15 days. Failures are only logged.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Caching.expirationDelay = 1296000;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        protected override void OnManagerDestroy()
        {
        }

        protected override void OnManagerUpdate()
        {
        }

        private ClientConfig InternalGetConfig()
        {
            lock (_saveLock)
            {
                // Loaded once; later calls return the cached object even if the file has since
                // changed.
                if (_config != null)
                    return _config;

                // Defaults are assigned before reading, so a missing file, empty text or an
                // IOException leaves a default config. Any other exception reaches the caller, but
                // later calls return the defaults already cached.
                _config = new ClientConfig();
                try
                {
                    Debug.Log("Loading config file: " + _configPath);
                    if (File.Exists(_configPath))
                    {
                        IBraratorLogger logger = SbLogManager.GetLogger();
                        var xml = NFileHelper.TryReadAllText(logger, _configPath);
                        if (!string.IsNullOrEmpty(xml))
                            _config = XmlHelper.LoadFromXml<ClientConfig>(xml);
                    }
                }
                catch (IOException ex)
                {
                    Debug.LogError(ex);
                }
                return _config;
            }
        }

        private void InternalSave()
        {
            lock (_saveLock)
            {
                try
                {
                    // Writes the cached object, so there is nothing to save until the config has
                    // been loaded. Errors are logged, not thrown.
                    if (_config == null)
                        Debug.LogError("Tried to save config but it was NULL!");
                    else
                    {
                        Debug.Log("Saving config...");
                        IBraratorLogger logger = SbLogManager.GetLogger();
                        XmlHelper.SaveToFile(logger, _config, true, _configPath);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }

        private void InternalSaveLastPassword(string lp)
        {
            lock (_saveLock)
            {
                try
                {
                    IBraratorLogger logger = SbLogManager.GetLogger();
                    // A non-empty password is passed through NXor.Begin and written to the lp
                    // file. Null or empty deletes that file instead, which is how
                    // ToggleRememberPassword forgets it.
                    if (!string.IsNullOrEmpty(lp))
                    {
                        byte[] xor = NXor.Begin(lp, 24, 30);
                        NFileHelper.TrySaveFile(logger, _lpPath, xor);
                    }
                    else
                    {
                        NFileHelper.TryDeleteFile(logger, _lpPath);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }

        private string InternalGetLastPassword()
        {
            lock (_saveLock)
            {
                try
                {
                    if (File.Exists(_lpPath))
                    {
                        var xor = File.ReadAllBytes(_lpPath);
                        // NXor.End must get the same two arguments as NXor.Begin in
                        // InternalSaveLastPassword to recover the text.
                        return NXor.End(xor, 24, 30);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
                // A missing file or any read error yields an empty string.
                return string.Empty;
            }
        }

        public static void Save()
        {
            // Silently does nothing when there is no Instance; SaveLastPassword behaves the same
            // way.
            if (Instance != null)
                Instance.InternalSave();
        }

        /// <summary>
        /// Without an Instance, the accessors below fall back: 0 logins, volume -1,
        /// DefaultCanvasScale, font scale 1 and null sections.
        /// </summary>
        public static int GetTotalLogins()
        {
            LoginConfig config = GetLoginConfig();
            return config == null ? 0 : config.TotalLogins;
        }

        public static float GetChatVolume()
        {
            SoundConfig config = GetSound();
            return config == null ? -1f : GetVolume(config.ChatVolume);
        }

        public static float GetUiVolume()
        {
            SoundConfig config = GetSound();
            return config == null ? -1f : GetVolume(config.UiVolume);
        }

        public static float GetGameVolume()
        {
            SoundConfig config = GetSound();
            return config == null ? -1f : GetVolume(config.GameVolume);
        }

        public static float GetAmbientVolume()
        {
            SoundConfig config = GetSound();
            // Ambient is scaled down to 30%, so MID gives 0.50 × 0.30 = 0.15.
            return config == null ? -1f : GetVolume(config.AmbientVolume) * 0.30f;
        }

        public static float GetMusicVolume()
        {
            SoundConfig config = GetSound();
            return config == null ? -1f : GetVolume(config.MusicVolume);
        }

        public static float GetCanvasScale()
        {
            QualityConfig config = GetQuality();
            return config == null ? DefaultCanvasScale : config.CanvasScale;
        }

        private static float GetVolume(SbQualityLevel value)
        {
            // LOW, MID and MAX map to 0.25, 0.50 and 1.0; OFF and unknown values give -1.
            switch (value)
            {
                case SbQualityLevel.OFF:
                    return -1f;
                case SbQualityLevel.LOW:
                    return 0.25f;
                case SbQualityLevel.MID:
                    return 0.50f;
                case SbQualityLevel.MAX:
                    return 1.0f;
                default:
                    return -1f;
            }
        }

        public static LoginConfig GetLoginConfig()
        {
            ClientConfig config = GetConfig();
            return config == null ? null : config.Login;
        }

        public static float GetFontScale()
        {
            ClientConfig config = GetConfig();
            return config == null ? 1f : config.FontScale;
        }

        public static ClientConfig GetConfig()
        {
            return Instance == null ? null : Instance.InternalGetConfig();
        }

        public static QualityConfig GetQuality()
        {
            ClientConfig config = GetConfig();
            return config == null ? null : config.Quality;
        }

        public static SoundConfig GetSound()
        {
            ClientConfig config = GetConfig();
            return config == null ? null : config.Sound;
        }

        public static void SaveLastPassword(string pw)
        {
            if (Instance != null)
                Instance.InternalSaveLastPassword(pw);
        }

        public static string GetLastPassword()
        {
            return Instance == null ? string.Empty : Instance.InternalGetLastPassword();
        }

        public static bool ToggleRememberPassword()
        {
            LoginConfig config = GetLoginConfig();
            // Flips the flag in the cached login section and saves it. Turning it off also deletes
            // the stored password file through SaveLastPassword(null).
            config.RememberPassword = !config.RememberPassword;
            Save();
            if (!config.RememberPassword) SaveLastPassword(null);
            return config.RememberPassword;
        }

        public static void ApplyQualitySettings()
        {
            QualityConfig quality = GetQuality();
            // Throws when there is no Instance, because GetQuality then returns null.
            if (quality == null) throw new Exception("SbConfigManager.GetQuality() returned null");

            // Every platform except iOS uses the stored orientation.
            if (!IS_iOS)
            {
                Screen.orientation = quality.Orientation;
            }
            else
            {
                // allow player to rotate device on iOS
                Screen.orientation = ScreenOrientation.AutoRotation;
            }

            // The steps run in this order. Each wraps its main work in its own try, so a failure
            // there is logged and the next step still runs.
            ApplyQualitySettings(quality);
            ApplyTerrainSettings(quality);
            ApplyLightingSettings(quality);
            ApplyCameraEffectSettings(quality);
        }

        private static void ApplyQualitySettings(QualityConfig quality)
        {
            try
            {
                Application.targetFrameRate = TargetFrameRate;
                var qualityIndex = GetQualityIndex(quality.Value);
                // Unity's quality level changes only when the index differs from the last one
                // applied. Starting at int.MinValue means the first call always applies it.
                if (_lastQualityIndex != qualityIndex)
                {
                    _lastQualityIndex = qualityIndex;
                    QualitySettings.SetQualityLevel(qualityIndex, applyExpensiveChanges: true);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        private static void ApplyTerrainSettings(QualityConfig quality)
        {
            try
            {
                Terrain[] terrains = SbBehaviour.GetAllInScene<Terrain>(true).ToArray();
                foreach (Terrain t in terrains)
                {
                    // On mobile, detail objects and full-LOD trees are turned off, and the pixel
                    // error is 60 at MAX and 200 below it. Desktop uses full detail with zero
                    // pixel error.
                    if (IS_MOBILE)
                    {
                        t.detailObjectDensity = 0;
                        t.treeBillboardDistance = 0;
                        t.treeMaximumFullLODCount = 0;
                        t.treeCrossFadeLength = 20;
                        t.basemapDistance = 50;
                        t.heightmapPixelError = quality.Value >= SbQualityLevel.MAX ? 60 : 200;
                    }
                    else
                    {
                        t.detailObjectDensity = 1f;
                        t.treeBillboardDistance = 100f;
                        t.treeMaximumFullLODCount = 20;
                        t.treeCrossFadeLength = 50f;
                        t.basemapDistance = 500f;
                        t.heightmapPixelError = 0f;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        private static void ApplyLightingSettings(QualityConfig quality)
        {
            // The global shadow mode is set before the light loop, outside its try.
            QualitySettings.shadows = quality.Shadows ? ShadowQuality.HardOnly : ShadowQuality.Disable;

            try
            {
                Light[] lights = SbBehaviour.GetAllInScene<Light>(true).ToArray();
                foreach (Light l in lights)
                {
                    // Directional lights also get a fixed shadow strength and bias, whether or not
                    // shadows are on.
                    if (l.type == LightType.Directional)
                    {
                        l.shadowStrength = 0.8f;
                        l.shadowBias = 0.05f;
                    }
                    l.shadows = quality.Shadows ? LightShadows.Hard : LightShadows.None;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        private static void ApplyCameraEffectSettings(QualityConfig quality)
        {
            try
            {
                Camera[] cameras = SbBehaviour.GetAllInScene<Camera>().ToArray();
                foreach (Camera c in cameras)
                {
                    var edge = c.GetComponent<EdgeDetection>();
                    if (edge != null)
                        edge.enabled = quality.CameraEffects;

                    var edge2 = c.GetComponent<SbEdgeDetection>();
                    // SbEdgeDetection is enabled only off mobile, while EdgeDetection follows
                    // CameraEffects alone.
                    if (edge2 != null)
                        edge2.enabled = !IS_MOBILE && quality.CameraEffects;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        private static int GetQualityIndex(SbQualityLevel level)
        {
            // Mobile builds use quality indices 0 to 3 and other builds 4 to 7; e.g. MID off
            // mobile selects index 6. Unknown levels throw EnumValueException, which the private
            // ApplyQualitySettings catches and logs.
            switch (level)
            {
                case SbQualityLevel.OFF:
                    return IS_MOBILE ? 0 : 4;
                case SbQualityLevel.LOW:
                    return IS_MOBILE ? 1 : 5;
                case SbQualityLevel.MID:
                    return IS_MOBILE ? 2 : 6;
                case SbQualityLevel.MAX:
                    return IS_MOBILE ? 3 : 7;
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Holds the last index passed to SetQualityLevel; int.MinValue means none has been applied
        /// yet.
        /// </summary>
        private static int _lastQualityIndex = int.MinValue;

        private static string Android_GetDeviceId()
        {
            string id;
            string shaderCachePath = Path.Combine(Application.persistentDataPath, "shaders");
            try
            {
                // Reads Settings.Secure's ANDROID_ID through the Java bridge. An empty result or
                // any exception gives the "NODEVICEID" marker.
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass settings = new AndroidJavaClass("android.provider.Settings$Secure");
                var aid = settings.GetStatic<string>("ANDROID_ID");
                AndroidJavaObject resolve = currentActivity.Call<AndroidJavaObject>("getContentResolver");
                id = settings.CallStatic<string>("getString", resolve, aid);

                if (string.IsNullOrEmpty(id)) id = "NODEVICEID";
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                id = "NODEVICEID";
            }
            // The id is persisted in the file named shaders. When the Android lookup failed, the
            // stored id is reused, and if there is none a new ShortGuid is made. The id is written
            // back every time, so a real ANDROID_ID replaces a stored one. Example: the lookup
            // throws and the file holds an earlier generated id, so that id is returned and
            // rewritten.
            try
            {
                if (File.Exists(shaderCachePath))
                {
                    string fileId = File.ReadAllText(shaderCachePath);
                    if (id == "NODEVICEID")
                        id = fileId;
                }
                if (id == "NODEVICEID")
                    id = ShortGuid.Generate();
                File.WriteAllText(shaderCachePath, id);
            }
            catch (Exception ex)
            {
                // Any file error returns the marker, even if the Android lookup had succeeded.
                Debug.LogException(ex);
                id = "NODEVICEID";
            }
            return id;
        }
    }
}
