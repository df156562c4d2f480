// Stand-in for UnityEngine.SceneManagement (Unity engine). Scenes are not written here, so every scene
// loads empty: a Single load destroys the root objects not kept by DontDestroyOnLoad; the load happens
// on the next frame and completes the AsyncOperation then.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            EngineLoop.Post(() => Load(sceneName, mode, operation));
            return operation;
        }

        private static void Load(string sceneName, LoadSceneMode mode, AsyncOperation operation)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.AllLive.ToArray())
                {
                    if (go && go.transform.parent == null && !go._keepOnLoad && !go._isAsset)
                    {
                        go.DestroyNow();
                    }
                }
            }
            operation.Complete();
        }
    }
}
