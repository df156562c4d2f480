using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Add this to UnityUI components that capture drag events, and this will forward them
/// to the DireCameraManager.  This is so that not every single UI button has to have a 3rd party script on it to
/// track the drag events and forward them to the CameraManager
/// </summary>
public class ForwardDragToCameraMgr : MonoBehaviour, IDragHandler
{
    /// <summary>
    /// Unity calls this on every drag movement over this UI element and the event is passed on
    /// unchanged.
    /// </summary>
    public void OnDrag(PointerEventData e)
    {
        // The handler is static, so this component needs no reference to a camera object.
        DireCameraManager.OnUiDrag(e); //This is a static function for convenience
    }
}
