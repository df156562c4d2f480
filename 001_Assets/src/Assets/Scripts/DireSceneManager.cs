/*
 * Loads Unity scenes one at a time from a queue, and maps each map type and weather to the asset
 * bundle and scene that hold it. Callers enqueue requests through the static Load overloads. Every
 * update, ProcessSceneLoadRequests either keeps waiting on the current request or dequeues the
 * next one and runs its Execute coroutine, forcing a panic if the request is still unfinished 150
 * seconds later. MapSceneByWeather stores, per map, the bundle names and one scene name per
 * weather, falling back to Normal. SceneLoadRequest is the base the concrete request types build
 * on: it supplies timed downloads, the scene load itself, waiting for asset bundles, progress text
 * for the blocking popup, and the panic path.
 */
using Brarator.Unity;
using Brarator.Unity.AssetBundles;
using Brarator.Unity.Utilities;
using System.Collections;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DireSceneManager : SbManager<DireSceneManager>
{
    #region Static Fields

    public static readonly string[] LoadingTips =
    {
        "You can log off or exit a battle at any time from the Settings Menu.\nThe AI will take over for you!",
        "Live staff members are available 24/7!\nEmail Contact@support.example or use the Contact Us button from the Settings Menu!",
        "Dire is always evolving based on player feedback!\nWant a new feature? Tell us on the forums! www.forums.example",
        "Ranged weapons have a penalty when attacking up close!\nKeep some distance for maximum damage!"
    };

    public static string TutorialLoadingTip = "Please wait while downloading maps, music, and art...\nThis only needs to happen once!";

    #endregion Static Fields

    #region Instance Fields

    /// <summary>
    /// When not MapType.NULL, this replaces whatever map is asked for in the static
    /// GetMapSceneByWeather.
    /// </summary>
    public MapType OverrideMapType;

    /// <summary>
    /// Null while idle; IsLoadPending and ProcessSceneLoadRequests read it to tell whether a
    /// request is in flight.
    /// </summary>
    private SceneLoadRequest _currentLoadRequest;
    /// <summary>
    /// Starts at Normal rather than NULL, so the requested weather is replaced by Normal unless
    /// this is set to NULL.
    /// </summary>
    public MapWeather OverrideMapWeather = MapWeather.Normal;

    /// <summary>
    /// Fallback entry, used when the chosen map lacks a bundle set, bundle or scene name; no
    /// MapType case returns it from the switch.
    /// </summary>
    public MapSceneByWeather Default = new MapSceneByWeather();
    public MapSceneByWeather Arena = new MapSceneByWeather();
    public MapSceneByWeather Forest = new MapSceneByWeather();
    public MapSceneByWeather Graveyard = new MapSceneByWeather();
    public MapSceneByWeather Dungeon = new MapSceneByWeather();
    public MapSceneByWeather CityMarket = new MapSceneByWeather();
    public MapSceneByWeather CityDock = new MapSceneByWeather();
    public MapSceneByWeather CityAlley = new MapSceneByWeather();
    public MapSceneByWeather CityGates = new MapSceneByWeather();
    public MapSceneByWeather Island = new MapSceneByWeather();
    public MapSceneByWeather Village = new MapSceneByWeather();
    public MapSceneByWeather Road = new MapSceneByWeather();
    public MapSceneByWeather Tavern = new MapSceneByWeather();
    public MapSceneByWeather Castle = new MapSceneByWeather();
    public MapSceneByWeather Sewer = new MapSceneByWeather();
    public MapSceneByWeather Swamp = new MapSceneByWeather();
    public MapSceneByWeather Mountain = new MapSceneByWeather();
    public MapSceneByWeather Cave = new MapSceneByWeather();
    public MapSceneByWeather Battleground = new MapSceneByWeather();
    public MapSceneByWeather Desert = new MapSceneByWeather();
    public MapSceneByWeather Church = new MapSceneByWeather();
    public MapSceneByWeather Boat = new MapSceneByWeather();
    public MapSceneByWeather Ocean = new MapSceneByWeather();
    public MapSceneByWeather Shoal = new MapSceneByWeather();
    public MapSceneByWeather Shoreline = new MapSceneByWeather();
    public MapSceneByWeather Grassland = new MapSceneByWeather();
    public MapSceneByWeather Cellar = new MapSceneByWeather();
    public MapSceneByWeather Bridge = new MapSceneByWeather();
    public MapSceneByWeather Underworld = new MapSceneByWeather();
    public MapSceneByWeather Jungle = new MapSceneByWeather();
    public MapSceneByWeather Crypt = new MapSceneByWeather();
    public MapSceneByWeather Prison = new MapSceneByWeather();
    public MapSceneByWeather Heaven = new MapSceneByWeather();
    public MapSceneByWeather Hills = new MapSceneByWeather();
    public MapSceneByWeather Mines = new MapSceneByWeather();
    public MapSceneByWeather Theater = new MapSceneByWeather();
    public MapSceneByWeather Farm = new MapSceneByWeather();
    public MapSceneByWeather DirtRoad = new MapSceneByWeather();
    public MapSceneByWeather CobblestoneRoad = new MapSceneByWeather();
    public MapSceneByWeather MountainPass = new MapSceneByWeather();
    public MapSceneByWeather Garden = new MapSceneByWeather();
    public MapSceneByWeather Labyrinth = new MapSceneByWeather();
    public MapSceneByWeather River = new MapSceneByWeather();
    public MapSceneByWeather Barge = new MapSceneByWeather();
    public MapSceneByWeather GuildHallBarracks = new MapSceneByWeather();
    public MapSceneByWeather GuildHallCorridor = new MapSceneByWeather();
    public MapSceneByWeather GuildHallEntrance = new MapSceneByWeather();
    public MapSceneByWeather GuildHallReliquary = new MapSceneByWeather();
    public MapSceneByWeather GuildHallForge = new MapSceneByWeather();
    public MapSceneByWeather GuildHallLibrary = new MapSceneByWeather();
    public MapSceneByWeather GuildHallGallery = new MapSceneByWeather();
    public MapSceneByWeather GuildHallCasino = new MapSceneByWeather();
    public MapSceneByWeather GuildHallArena = new MapSceneByWeather();
    public MapSceneByWeather GuildHallPrison = new MapSceneByWeather();
    public MapSceneByWeather GuildHallShrine = new MapSceneByWeather();
    public MapSceneByWeather GuildHallGauntlet = new MapSceneByWeather();
    public MapSceneByWeather GuildHallVault = new MapSceneByWeather();

    /// <summary>
    /// Requests wait here in arrival order; only ProcessSceneLoadRequests dequeues them, one at a
    /// time.
    /// </summary>
    private readonly Queue<SceneLoadRequest> _sceneLoadRequestQueue = new Queue<SceneLoadRequest>();
    /// <summary>
    /// float.MaxValue until the first request starts; after that it is 150 s of unscaled time past
    /// the latest Execute.
    /// </summary>
    private float _criticalFailTime = float.MaxValue;

    #endregion Instance Fields

    #region Instance Properties

    public string error { get; private set; }

    #endregion

    #region Static Functions

    /// <summary>
    /// Example: Forest with Wet weather and no overrides returns Forest's bundle names and its Wet
    /// scene, or Forest.Normal if Wet is empty. Throws without an instance, and throws
    /// EnumValueException for MapType.NULL or any map without a case in the switch.
    /// </summary>
    public static void GetMapSceneByWeather(MapType map, MapWeather weather, out string sceneName, out string bundleSetName, out string bundleName)
    {
        if (Instance == null) throw new System.Exception("DireSceneManager.GetMapSceneByWeather: Instance is null");
        if (Instance.OverrideMapType != MapType.NULL) map = Instance.OverrideMapType;
        if (Instance.OverrideMapWeather != MapWeather.NULL) weather = Instance.OverrideMapWeather;

        var scene = Instance.GetMapSceneByWeather(map);

        bundleSetName = scene == null ? null : scene.BundleSet;
        bundleName = scene == null ? null : scene.BundleScene;
        sceneName = scene == null ? null : scene.Get(weather);

        // All three values are replaced from Default together, so a map's bundle is never paired
        // with the Default scene name.
        if (string.IsNullOrEmpty(bundleSetName) ||
            string.IsNullOrEmpty(bundleName) ||
            string.IsNullOrEmpty(sceneName))
        {
            bundleSetName = Instance.Default.BundleSet;
            bundleName = Instance.Default.BundleScene;
            sceneName = Instance.Default.Get(weather);
        }
    }

    /// <summary>
    /// A missing instance counts as pending, so code waiting for this to turn false keeps waiting
    /// until the manager exists.
    /// </summary>
    public static bool IsLoadPending
    {
        get
        {
            if (Instance == null) return true;
            if (Instance._currentLoadRequest != null) return true;
            return Instance._sceneLoadRequestQueue.Count >= 1;
        }
    }

    public static void Load(PitBattle battle)
    {
        // Without an instance the request is dropped with no error.
        if (Instance != null) Instance._sceneLoadRequestQueue.Enqueue(new LoadBattleRequest(battle, true));
    }

    public static void Load(string sceneName, object state = null, bool requireAssetBundles = false, System.Action<object> onLoadComplete = null)
    {
        if (Instance != null) Instance._sceneLoadRequestQueue.Enqueue(new LoadSceneRequest(sceneName, state, requireAssetBundles, onLoadComplete));
    }

    #endregion Static Functions

    #region Instance Functions

    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        ProcessSceneLoadRequests();
    }

    /// <summary>
    /// Runs once per update. A panicked request, or one past the critical deadline, clears the
    /// queue and is discarded. An unfinished request makes this return early. A finished one is
    /// dropped, and the next queued request starts in the same frame.
    /// </summary>
    private void ProcessSceneLoadRequests()
    {
        if (_currentLoadRequest != null)
        {
            if (_currentLoadRequest.isPanic)
            {
                _sceneLoadRequestQueue.Clear();
            }
            else if (_criticalFailTime < Time.unscaledTime)
            {
                Debug.LogError(SbUnityLogger.LogFormat("DireSceneManager.ProcessSceneLoadRequests",
                    "Critical fail time out while loading: " + _currentLoadRequest.SceneName));
                _sceneLoadRequestQueue.Clear();
                _currentLoadRequest.Panic();
            }
            else if (!_currentLoadRequest.isDone)
            {
                // Still running and within its deadline: keep waiting.
                return;
            }

            _currentLoadRequest = null;
        }

        if (_sceneLoadRequestQueue.Count == 0) return;
        _currentLoadRequest = _sceneLoadRequestQueue.Dequeue();
        // A queued null is skipped, and the next entry waits until the following update.
        if (_currentLoadRequest == null) return;
        StartCoroutine(_currentLoadRequest.Execute());
        // Example: a request started at 20 s of unscaled time is forced to panic once unscaledTime
        // passes 170 s; unscaled time means a timeScale of zero does not stretch this deadline.
        _criticalFailTime = Time.unscaledTime + 150.0f; // 2.5 Minutes
    }

    /// <summary>
    /// One instance field per MapType case.
    /// </summary>
    private MapSceneByWeather GetMapSceneByWeather(MapType map)
    {
        switch (map)
        {
            case MapType.Arena:
                return Arena;
            case MapType.Forest:
                return Forest;
            case MapType.Graveyard:
                return Graveyard;
            case MapType.Dungeon:
                return Dungeon;
            case MapType.CityMarket:
                return CityMarket;
            case MapType.CityDock:
                return CityDock;
            case MapType.CityAlley:
                return CityAlley;
            case MapType.CityGates:
                return CityGates;
            case MapType.Island:
                return Island;
            case MapType.Village:
                return Village;
            case MapType.Road:
                return Road;
            case MapType.Tavern:
                return Tavern;
            case MapType.Castle:
                return Castle;
            case MapType.Sewer:
                return Sewer;
            case MapType.Swamp:
                return Swamp;
            case MapType.Mountain:
                return Mountain;
            case MapType.Cave:
                return Cave;
            case MapType.Battleground:
                return Battleground;
            case MapType.Desert:
                return Desert;
            case MapType.Church:
                return Church;
            case MapType.Boat:
                return Boat;
            case MapType.Ocean:
                return Ocean;
            case MapType.Shoal:
                return Shoal;
            case MapType.Shoreline:
                return Shoreline;
            case MapType.Grassland:
                return Grassland;
            case MapType.Cellar:
                return Cellar;
            case MapType.Bridge:
                return Bridge;
            case MapType.Underworld:
                return Underworld;
            case MapType.Jungle:
                return Jungle;
            case MapType.Crypt:
                return Crypt;
            case MapType.Prison:
                return Prison;
            case MapType.Heaven:
                return Heaven;
            case MapType.Hills:
                return Hills;
            case MapType.Mines:
                return Mines;
            case MapType.Theater:
                return Theater;
            case MapType.Farm:
                return Farm;
            case MapType.DirtRoad:
                return DirtRoad;
            case MapType.CobblestoneRoad:
                return CobblestoneRoad;
            case MapType.MountainPass:
                return MountainPass;
            case MapType.Garden:
                return Garden;
            case MapType.Labyrinth:
                return Labyrinth;
            case MapType.River:
                return River;
            case MapType.Barge:
                return Barge;
            case MapType.GuildHallBarracks:
                return GuildHallBarracks;
            case MapType.GuildHallCorridor:
                return GuildHallCorridor;
            case MapType.GuildHallEntrance:
                return GuildHallEntrance;
            case MapType.GuildHallReliquary:
                return GuildHallReliquary;
            case MapType.GuildHallForge:
                return GuildHallForge;
            case MapType.GuildHallLibrary:
                return GuildHallLibrary;
            case MapType.GuildHallGallery:
                return GuildHallGallery;
            case MapType.GuildHallCasino:
                return GuildHallCasino;
            case MapType.GuildHallArena:
                return GuildHallArena;
            case MapType.GuildHallPrison:
                return GuildHallPrison;
            case MapType.GuildHallShrine:
                return GuildHallShrine;
            case MapType.GuildHallGauntlet:
                return GuildHallGauntlet;
            case MapType.GuildHallVault:
                return GuildHallVault;
            default:
                throw new NUtility.Shared.EnumValueException();
        }
    }

    #endregion Instance Fields
}

/// <summary>
/// Serializable so each map's entry can be filled in from the inspector.
/// </summary>
[System.Serializable]
public class MapSceneByWeather
{
    public string BundleSet;
    public string BundleScene;

    public string Normal;
    public string Cold;
    public string Wet;
    public string Battle;

    /// <summary>
    /// Example: Cold with an empty Cold field returns Normal. Normal, NULL and any other weather
    /// return Normal directly, which may itself be empty; the static lookup treats that as missing.
    /// </summary>
    public string Get(MapWeather weather)
    {
        switch (weather)
        {
            case MapWeather.Cold:
                return string.IsNullOrEmpty(Cold) ? Normal : Cold;
            case MapWeather.Wet:
                return string.IsNullOrEmpty(Wet) ? Normal : Wet;
            case MapWeather.Battle:
                return string.IsNullOrEmpty(Battle) ? Normal : Battle;
            default:
                return Normal;
        }
    }
}

/// <summary>
/// The manager moves on only once isDone is true or Panic has run, so Execute must set isDone when
/// it finishes or the request holds the queue until the 150-second deadline.
/// </summary>
public abstract class SceneLoadRequest
{
    #region Instance Fields

    public readonly bool RequireAssetBundles;
    public readonly System.Action<object> OnComplete;

    protected string UiLoadMessage;
    protected string UiLoadProgressText;
    protected string UiLoadTip;

    private bool _isTimeout;
    /// <summary>
    /// Starts at 0, so isTimeout reads true once game time has advanced unless StartTimeoutTimer or
    /// ClearTimeout has run first.
    /// </summary>
    private float _nextFailTime;

    #endregion Instance Fields

    #region Abstract Functions

    public abstract IEnumerator Execute();

    #endregion Abstract Functions

    #region Constructor

    protected SceneLoadRequest(bool requireAssetBundles, System.Action<object> onComplete)
    {
        RequireAssetBundles = requireAssetBundles;
        OnComplete = onComplete;
    }

    #endregion Constructor

    #region Instance Properties

    public bool isDone { get; protected set; }

    public bool isPanic { get; private set; }

    public string error { get; protected set; }

    public bool isError { get; protected set; }

    public string SceneName { get; protected set; }

    /// <summary>
    /// Latches: once true it stays true until ClearTimeout, even after StopTimeoutTimer resets the
    /// deadline. It uses scaled Time.time, unlike the manager's unscaled deadline.
    /// </summary>
    public bool isTimeout
    {
        get
        {
            if (_isTimeout) return _isTimeout;
            _isTimeout = _nextFailTime < Time.time;
            return _isTimeout;
        }
    }

    #endregion Instance Properties

    #region Instance Functions Public

    #endregion Instance Functions Public

    #region Instance Functions Protected

    protected IEnumerator WwwDownload(string url, System.Action<WWW> onWwwComplete)
    {
        var www = new WWW(url);
        while (!www.isDone)
        {
            if (isTimeout)
            {
                www.Dispose();
                yield break;
            }

            UpdateProgressUi(www.progress);
            yield return new WaitForEndOfFrame();
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            SetError(www.error);
            www.Dispose();
            yield break;
        }

        if (onWwwComplete != null) onWwwComplete(www);
        www.Dispose();
    }

    /// <summary>
    /// Same contract as WwwDownload but uses Unity's versioned cache keyed by the hash. Timeout is
    /// checked after the loop, so a timeout that has latched wins even if the download also
    /// finished.
    /// </summary>
    protected IEnumerator WwwLoadFromCacheOrDownload(string url, Hash128 hash, System.Action<WWW> onWwwComplete)
    {
        var www = WWW.LoadFromCacheOrDownload(url, hash);
        while (!www.isDone && !isTimeout)
        {
            UpdateProgressUi(www.progress);
            yield return new WaitForEndOfFrame();
        }

        if (isTimeout)
        {
            www.Dispose();
            yield break;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            SetError(www.error);
            www.Dispose();
            yield break;
        }

        if (onWwwComplete != null) onWwwComplete(www);
        www.Dispose();
    }

    /// <summary>
    /// If the 10-second scene timeout fires, an error is set and OnComplete is not called.
    /// Otherwise OnComplete receives state, after which scene materials and quality settings are
    /// applied and unused assets and garbage are freed.
    /// </summary>
    protected IEnumerator LoadScene(string sceneName, object state, bool requireAssetBundles)
    {
        // Load the assets if necessary...
        if (requireAssetBundles) yield return WaitForArtAssets();

        SetLoadingUiText("Loading " + sceneName, "Loading Scene");

        {
            var sceneLoadOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

            // Ten seconds of scaled game time for the async load.
            StartTimeoutTimer(10.0f);
            while (!sceneLoadOp.isDone && !isTimeout)
            {
                UpdateProgressUi(sceneLoadOp.progress);
                yield return new WaitForEndOfFrame();
            }
            // Resets only the deadline; a timeout that already latched is still seen by the check
            // below.
            StopTimeoutTimer();

            if (isTimeout)
            {
                SetError("Panic: Could not load scene");
                yield break;
            }
        }

        // 100%!
        UpdateProgressUi(1.0f);

        // Invoke onComplete
        try
        {
            // An exception from the callback is logged and swallowed, so the cleanup steps below
            // still run.
            if (OnComplete != null) OnComplete(state);
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }

        // Finally, apply settings and clean up...
        SetAllMaterialsInSceneToTexture.ApplyAllToScene();
        SbConfigManager.ApplyQualitySettings();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Waits up to 45 s for the asset-bundle manager to report playable, showing its download
    /// progress. No error is set on timeout, and ClearTimeout unlatches the flag so it does not
    /// carry into the next timed step.
    /// </summary>
    protected IEnumerator WaitForArtAssets()
    {
        var abm = SbManager<AssetBundleManager>.Instance;

        StartTimeoutTimer(45.0f);
        while (!isTimeout && !abm.isPlayable)
        {
            UpdateProgressUi("Downloading in progress...", "Downloading Art Assets", abm.bundleDownloadProgress);
            yield return new WaitForEndOfFrame();
        }
        ClearTimeout();
    }

    protected void UpdateProgressUi(float progress)
    {
        UpdateProgressUi(UiLoadMessage, UiLoadProgressText, progress);
    }

    /// <summary>
    /// Progress arrives as 0 to 1 and is passed on as a percentage. Example: 0.426 shows "Loading
    /// Scene (43%)" and passes 42.6 to BlockUi.
    /// </summary>
    protected void UpdateProgressUi(string message, string progressText, float progress)
    {
        progress *= 100.0f;
        var progressUi = progressText + " (" + progress.ToString("0") + "%)";
        PopupManager.BlockUi(message, UiLoadTip, progressUi, progress);
    }

    /// <summary>
    /// Sets the text used by the single-argument UpdateProgressUi; WaitForArtAssets passes its own
    /// text and leaves these unchanged.
    /// </summary>
    protected void SetLoadingUiText(string message, string progressText)
    {
        UiLoadMessage = message;
        UiLoadProgressText = progressText;
    }

    protected void StartTimeoutTimer(float timeoutSeconds)
    {
        _nextFailTime = Time.time + timeoutSeconds;
    }

    protected void StopTimeoutTimer()
    {
        _nextFailTime = float.MaxValue;
    }

    /// <summary>
    /// Unlike StopTimeoutTimer, this also clears a latched timeout.
    /// </summary>
    protected void ClearTimeout()
    {
        _isTimeout = false;
        _nextFailTime = float.MaxValue;
    }

    protected void ClearError()
    {
        isError = false;
        // Resets to an empty string, not null.
        error = string.Empty;
    }

    protected void SetError(string message)
    {
        isError = true;
        error = message;
    }

    /// <summary>
    /// Marks the request done and panicked, so on the next update the manager clears its queue and
    /// discards it. Then it disconnects the client if one exists, shows the failure popup and
    /// removes the loading block.
    /// </summary>
    public void Panic()
    {
        isPanic = true;
        isDone = true;

        if (ClientManager.Instance != null) ClientManager.Instance.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.InternalError);
        PopupManager.Show("Critical Failure", "Could not load critical assets!\nTry restarting the game, or uninstall and re-install.\n\nWrite to Contact@support.example for help!");
        PopupManager.UnblockUi();
    }

    #endregion Instance Functions Protected
}
