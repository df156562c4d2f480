/*
 * Loads a battle by picking a loading tip, waiting for art assets, building the battle scene and
 * then creating a character object for every fighter in the battle. Building the scene either goes
 * straight to "EmptyBattleScene" in battery saver mode, or downloads the battle-map manifest,
 * checks that it lists the scene's bundle, fetches that bundle from cache or network keyed by its
 * manifest hash, and loads the scene inside it. Every stage reports through the inherited isError
 * and isTimeout flags, which the caller checks after each yield. Any map error or timeout is
 * cleared and replaced by the empty scene, and the map bundle stays open until OnComplete has run.
 */
using System.Collections;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Battles;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using AssetBundle = UnityEngine.AssetBundle;
using AssetBundleManifest = UnityEngine.AssetBundleManifest;
using Application = UnityEngine.Application;
using Hash128 = UnityEngine.Hash128;
using WWW = UnityEngine.WWW;
using Shader = UnityEngine.Shader;
using GameObject = UnityEngine.GameObject;
using Quaternion = UnityEngine.Quaternion;
using Time = UnityEngine.Time;
using Material = UnityEngine.Material;
using Vector3 = UnityEngine.Vector3;
using WaitForEndOfFrame = UnityEngine.WaitForEndOfFrame;

public class LoadBattleRequest : SceneLoadRequest
{
	#region Private members

	/// <summary>
	/// Set by OnManifestDownloadComplete; LoadBattleMap needs it for the bundle list and the bundle
	/// hash, and errors out if it is still null.
	/// </summary>
	private AssetBundleManifest _battleMapsManifest;
	private readonly string _bundleSetName;
	private readonly string _sceneBundleName;
	private readonly string _sceneName;
	/// <summary>
	/// Set by OnBattleMapLoadComplete and kept open while the scene inside it loads; Execute
	/// unloads it after OnComplete.
	/// </summary>
	private AssetBundle _battleMapAssetBundle;

	#endregion

	public readonly PitBattle Battle;

	public LoadBattleRequest(PitBattle battle, bool requireAssetBundles) : base(requireAssetBundles, null)
	{
		Battle = battle;
		// The scene, bundle set and bundle names all come from the map type and weather through
		// out parameters, so one map type can resolve to different scenes for different weather.
		DireSceneManager.GetMapSceneByWeather(Battle.Map.Type, Battle.Map.Weather, out _sceneName, out _bundleSetName, out _sceneBundleName);
		SceneName = _sceneName;
	}

	public override IEnumerator Execute()
	{
		Debug.Log(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "Loading battle map [" + _bundleSetName + ":" + _sceneBundleName + ":" + _sceneName + "]"));

		// Tutorial battles always show the fixed tutorial tip; other battles get a random tip from
		// the list.
		UiLoadTip = Battle.IsTutorial ? DireSceneManager.TutorialLoadingTip : RNG.Random(DireSceneManager.LoadingTips);
		yield return WaitForArtAssets();

		yield return CreateBattleScene();
		// CreateBattleScene clears map errors before it falls back, so an error seen here comes
		// from loading the empty scene itself, either the fallback or the battery saver path.
		if (isError)
		{
			Debug.LogError(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "Could not load battle map OR empty scene. Error: " + error));
			Panic();
			isDone = true;
			yield break;
		}

		yield return CreateFighters();
		if (isError)
		{
			Debug.LogError(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "Could not characters or fallbacks into map. Error: " + error));
			// isDone is still set after Panic so the request finishes even when it fails.
			Panic();
			isDone = true;
			yield break;
		}

		PopupManager.UnblockUi();

		// Runs after the scene and fighters exist. Unload(false) then drops the bundle's data but
		// keeps objects already loaded from it in use.
		OnComplete?.Invoke(Battle);
		if (null != _battleMapAssetBundle)
		{
			_battleMapAssetBundle.Unload(false);
		}
		_battleMapAssetBundle = null;
		isDone = true;
	}

	private IEnumerator LoadEmptyBattleScene(bool waitForAssets)
	{
		yield return LoadScene("EmptyBattleScene", Battle, waitForAssets);
	}

	private IEnumerator CreateBattleScene()
	{
		var quality = SbConfigManager.GetQuality();
		// Battery saver mode skips every download and loads the empty scene with waitForAssets set
		// to true; the fallback paths below pass false.
		if (null != quality && quality.BatterySaverMode)
		{
			Debug.Log(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "BatterySaverMode is true, loading EmptyBattleScene"));
			yield return LoadEmptyBattleScene(true);
			yield break;
		}

		yield return LoadBattleMapBundleManifest();
		if (isError || isTimeout)
		{
			if (isError)
			{
				Debug.LogError(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "LoadBattleMapBundleManifest Error: " + error + ". Loading EmptyBattleScene"));
			}
			else
			{
				Debug.Log(SbUnityLogger.LogFormat("LoadBattleRequest.Execute", "LoadBattleMapBundleManifest time out, loading EmptyBattleScene"));
			}

			// Both flags are cleared before the fallback so the empty-scene load and the isError
			// check in Execute do not see the stale manifest failure.
			ClearTimeout();
			ClearError();
			yield return LoadEmptyBattleScene(false);
			yield break;
		}

		yield return LoadBattleMap();
		if (isError || isTimeout)
		{

			if (isError)
			{
				Debug.LogError(SbUnityLogger.LogFormat(nameof(DireSceneManager) + "." + nameof(LoadBattleMap), error));
			}
			else
			{
				Debug.Log(SbUnityLogger.LogFormat(nameof(DireSceneManager) + "." + nameof(LoadBattleMap), "Load operation time out, loading EmptyBattleScene"));
			}

			ClearTimeout();
			ClearError();
			yield return LoadEmptyBattleScene(false);
			yield break;
		}
	}

	private IEnumerator LoadBattleMapBundleManifest()
	{

		var manifestUrl = SbConfigManager.GetBattleMapAssetManifestUrl(_bundleSetName);

		Debug.Log(SbUnityLogger.LogFormat(nameof(DireSceneManager) + "." + nameof(LoadBattleMapBundleManifest), "Loading Manifest from " + manifestUrl));
		SetLoadingUiText(Battle.Name, "Loading Maps Manifest");

		StartTimeoutTimer(45);
		// The manifest URL is lowercased before download, like the map URL below; StopTimeoutTimer
		// runs whether or not the callback set an error.
		yield return WwwDownload(manifestUrl.ToLower(), OnManifestDownloadComplete);
		StopTimeoutTimer();
	}

	private IEnumerator LoadBattleMap()
	{
		Debug.Log(SbUnityLogger.LogFormat(nameof(DireSceneManager) + "." + nameof(LoadBattleMap), "Loading battle map [" + _bundleSetName + ":" + _sceneBundleName + ":" + _sceneName + "]"));

		if (null == _battleMapsManifest)
		{
			SetError("BattleMaps manifest is not loaded");
			yield break;
		}

		var bundleNames = _battleMapsManifest.GetAllAssetBundles();
		// Linq Contains over the manifest's bundle names; a scene bundle the manifest does not
		// list fails here before any map download starts.
		if (!bundleNames.Contains(_sceneBundleName))
		{
			SetError("No AssetBundle found named [" + _sceneBundleName + "]");
			yield break;
		}

		var battleMapSetPath = SbConfigManager.GetBattleMapAssetBundleUrl(_bundleSetName);
		var battleMapUrl = (battleMapSetPath + "/" + _sceneBundleName).ToLower();
		// The manifest hash versions the cached bundle, so a cached copy is used only while its
		// hash matches the manifest.
		var battleMapHash = _battleMapsManifest.GetAssetBundleHash(_sceneBundleName);

		SetLoadingUiText("Loading " + _sceneName + "...", "Loading Map");
		StartTimeoutTimer(45);
		yield return WwwLoadFromCacheOrDownload(battleMapUrl, battleMapHash, OnBattleMapLoadComplete);
		StopTimeoutTimer();

		// An error is reworded to name the map URL, and the timeout is cleared so the caller
		// reports it as an error.
		if (isError)
		{
			SetError("Unable to load map " + battleMapUrl);
			ClearTimeout();
			yield break;
		}
		// A timeout keeps isTimeout set so CreateBattleScene logs it as a timeout and loads the
		// empty scene.
		if (isTimeout)
		{
			yield break;
		}
		ClearTimeout();

		if (null == _battleMapAssetBundle)
		{
			SetError("Battle Map AssetBundle is null");
			yield break;
		}

		// The map scene loads with no state object and without waiting for assets, unlike the
		// empty-scene fallback in battery saver mode.
		yield return LoadScene(_sceneName, null, false);
		if (isError || isTimeout)
		{
			yield break;
		}
		ClearTimeout();
	}

	private IEnumerator CreateFighters()
	{
		Debug.Log(SbUnityLogger.LogFormat("LoadBattleMapRequest." + nameof(CreateFighters), "Battle Name: " + Battle.Name));
		// Blocking objects are populated before any character is created.
		SbManager<DireBattleManager>.Instance.PopulateBlockingObjects(Battle);
		PopupManager.BlockUi("Loading Battle\n'" + Battle.Name + "'");

		var prefabs = SbManager<DireFighterPrefabManager>.Instance;
		using (var loader = prefabs.GetLoader())
		{
			foreach (var f in Battle.Fighters.Values)
			{
				Debug.Log(SbUnityLogger.LogFormat(nameof(DireSceneManager) + "." + nameof(CreateFighters), "Creating fighter (" + f.Name + ")"));
				var pitFighter = f.MyFighter;

				// Each fighter gets about three seconds of Time.time to load its prefab, polling
				// once per frame; when time runs out the loop stops with whatever the loader
				// returned.
				var loadResultTimeout = Time.time + 3;
				PitCharacter characterPrefab;
				while (!loader.TryLoadFighter(pitFighter, out characterPrefab))
				{
					if (Time.time > loadResultTimeout)
					{
						break;
					}
					PopupManager.BlockUi("Loading Fighter\n'" + f.Name + "'");
					yield return new WaitForEndOfFrame();
				}
				// Only a null result switches to the loader's fallback instance, so a fighter
				// whose prefab never loads still appears in the battle.
				if (null == characterPrefab)
				{
					characterPrefab = loader.GetFallbackInstance();
				}

				// prefab load could have been completed intermittently
				PopupManager.BlockUi("Loading Battle\n'" + Battle.Name + "'");
				// A new copy of the prefab is made, so the prefab or fallback held by the loader
				// stays unchanged.
				var character = Object.Instantiate(characterPrefab.gameObject).GetComponent<PitCharacter>();

				var fighterControl = character.gameObject.AddComponent<FighterController>();
				var fighterWrapper = new PitFighterWrapper(pitFighter);

				fighterControl.SetFighter(fighterWrapper);
				fighterControl.DestroyUnusedMaterials();

				// The controller is registered with the battle manager before SnapToLocation
				// places the character.
				SbManager<DireBattleManager>.Instance.SetFighterController(pitFighter, fighterControl);
				fighterControl.SnapToLocation();
			}
		}

		// Runs after the loader is disposed and every fighter exists, so the focus target has a
		// controller.
		DireBattleManager.Focus(Battle.ActiveFighter.MyFighter);
	}

	private void OnManifestDownloadComplete(WWW www)
	{
		// A missing WWW or a missing asset bundle sets the error that CreateBattleScene checks
		// after the download.
		if (null == www || null == www.assetBundle)
		{
			Debug.Log(SbUnityLogger.LogFormat(nameof(LoadBattleRequest) + ".LoadMapManifest", "Error loading manifest from assetbundle"));
			SetError("Error loading manifest from assetbundle");
			return;
		}

		_battleMapsManifest = www.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		// Unload(false) frees the manifest bundle but keeps the loaded AssetBundleManifest object
		// usable.
		www.assetBundle.Unload(false);
	}

	private void OnBattleMapLoadComplete(WWW www)
	{
		if (null == www || null == www.assetBundle)
		{
			var msg = "Error loading map [" + _sceneBundleName + "] from assetbundle";
			Debug.Log(SbUnityLogger.LogFormat(nameof(LoadBattleRequest) + ".LoadMap", msg));
			SetError(msg);
			return;
		}

		// This bundle is not unloaded here because LoadScene still needs the scene inside it.
		_battleMapAssetBundle = www.assetBundle;
	}
}
