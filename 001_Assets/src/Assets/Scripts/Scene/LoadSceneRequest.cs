/*
 * Loads one named scene, passing the stored state object and the asset-bundle requirement to the
 * inherited LoadScene, then unblocks the UI and marks the request done.
 */
using System;
using System.Collections;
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

public class LoadSceneRequest : SceneLoadRequest
{
	public readonly object State;

	/// <summary>
	/// The completion callback goes to the base; this class only stores the scene name and state.
	/// </summary>
	public LoadSceneRequest(string sceneName, object state, bool requireAssetBundles, Action<object> onComplete) : base(requireAssetBundles, onComplete)
	{
		SceneName = sceneName;
		State = state;
	}

	public override IEnumerator Execute()
	{
		Debug.Log(SbUnityLogger.LogFormat(nameof(LoadSceneRequest) + "." + nameof(Execute), "Loading Scene [" + SceneName + "]"));

		// No error or timeout check follows, so the UI is unblocked and isDone is set even after a
		// failed load.
		yield return LoadScene(SceneName, State, RequireAssetBundles);

		PopupManager.UnblockUi();
		isDone = true;
	}
}
