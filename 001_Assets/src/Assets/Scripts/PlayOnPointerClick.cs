/*
 * Exposes a handler for UI events that only logs a pointer-down message.
 */
using UnityEngine;

public class PlayOnPointerClick : MonoBehaviour {

    public void OnPointerDownDelegate()
    {
        Debug.Log("PointerDown");
    }
}
