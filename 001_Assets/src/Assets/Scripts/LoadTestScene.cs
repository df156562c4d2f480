/*
 * Button handler that loads the scene named in sceneToLoad by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadTestScene : MonoBehaviour
{
    public string sceneToLoad;
    public void OnClick_LoadTestScene()
    {
        SceneManager.LoadScene(sceneToLoad);
    }
}
