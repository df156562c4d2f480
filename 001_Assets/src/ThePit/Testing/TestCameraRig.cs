/*
 * Receives UI drag events for the pivot rig and returns early when no drag is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ThePit.Testing
{
    public class TestCameraRig : MonoBehaviour, IDragHandler
    {
        public GameObject pivot;
        public void OnDrag(PointerEventData eventData)
        {
            if (!eventData.dragging)
                return;
        }
    }
}
