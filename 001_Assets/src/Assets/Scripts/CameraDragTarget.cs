/*
 * Passes UI drag and click events on this object to DireCameraManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraDragTarget : MonoBehaviour, IDragHandler, IPointerClickHandler
{
    public void OnDrag(PointerEventData e)
    {
        DireCameraManager.OnUiDrag(e);
    }

    public void OnPointerClick(PointerEventData e)
    {
        DireCameraManager.OnUiClick(e);
    }
}
