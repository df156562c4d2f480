/*
 * Draws an on-screen button that switches every non-directional Light found in the scene on or off
 * together.
 */
using UnityEngine;

public class ToggleAllRealtimeLights : MonoBehaviour
{
    private bool _curState = true;

    private void OnGUI() {
        GUILayout.BeginHorizontal();
        if(GUILayout.Button("Toggle Non-Directional Lights")) {
            ToggleRealtimeLights();
        }
        GUILayout.EndHorizontal();
    }

    private void ToggleRealtimeLights()
    {
        Light[] lights = FindObjectsOfType<Light>();
        // The first press flips _curState from true to false, so every matching light is switched
        // off whatever its own state was.
        _curState = !_curState;
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i].type == LightType.Directional) continue;
            lights[i].enabled = _curState;
        }
    }
}
