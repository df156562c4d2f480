/*
 * Picks the desktop or touch input module for the platform at Awake. On each frame where it may
 * read keys, it scales the event system's drag threshold by the canvas scale factor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity
{
    public class SbInputEventModule : SbBehaviour
    {
        public StandaloneInputModule DesktopInput;
        public float PixelDragThreshold = 7;
        public TouchInputModule MobileInput;
        private Canvas _myCanvas;

        public SbInputEventModule()
        {
        }

        private void Awake()
        {
            if (SbConfigManager.IS_MOBILE)
            {
                // The unused module is destroyed, so only one input module remains and it is
                // forced active.
                Destroy(DesktopInput);
                MobileInput.enabled = true;
                MobileInput.forceModuleActive = true;
            }
            else
            {
                Destroy(MobileInput);
                DesktopInput.enabled = true;
                DesktopInput.forceModuleActive = true;
            }
        }

        private void Update()
        {
            if (!SbKeyInput.CanTestKeys(this))
                return;

            if (_myCanvas == null)
                _myCanvas = FindObjectOfType<Canvas>();

            if (_myCanvas == null)
            {
                Debug.LogWarning("SbInputEventModule.Update: MyCanvas is NULL!");
                return;
            }

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                Debug.LogWarning("SbInputEventModule.Update: EventSystem is NULL!");
                return;
            }

            // Example: PixelDragThreshold 7 on a canvas with scaleFactor 2 gives a threshold of 14
            // pixels.
            eventSystem.pixelDragThreshold = Mathf.RoundToInt(
                PixelDragThreshold * _myCanvas.scaleFactor);
        }
    }
}
