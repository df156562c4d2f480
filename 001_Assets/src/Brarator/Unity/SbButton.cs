using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity {
    public class UiButtonClickEventArgs : SbUnityEventArgs {
        public readonly GameObject Source;

        public UiButtonClickEventArgs(GameObject source) {
            Source = source;
        }
    }

    /// <summary>
    /// Hands the pointer events of a button to the panel it sits on (the panel's OnSbButton* hooks)
    /// and publishes each click for the sounds.
    /// </summary>
    public class SbButton : SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
        private const float LONG_PRESS_TIME = 0.5f;

        private SbPanel _panel;
        private PointerEventData _pressData;
        private float _pressTime;
        private bool _longPressed;

        private SbPanel Panel {
            get {
                if (_panel == null) {
                    _panel = GetComponentInParent<SbPanel>();
                }

                return _panel;
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (_longPressed) {
                return;
            }

            MessageManager.Publish(new UiButtonClickEventArgs(gameObject));
            if (Panel != null) {
                Panel.OnSbButtonClick(eventData, gameObject);
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            _pressData = eventData;
            _pressTime = Time.unscaledTime;
            _longPressed = false;
            if (Panel != null) {
                Panel.OnSbButtonDown(eventData, gameObject);
            }
        }

        public void OnPointerUp(PointerEventData eventData) {
            _pressData = null;
            if (Panel != null) {
                Panel.OnSbButtonUp(eventData, gameObject);
            }
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if (Panel != null) {
                Panel.OnSbButtonEnter(eventData, gameObject);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            _pressData = null;
            if (Panel != null) {
                Panel.OnSbButtonExit(eventData, gameObject);
            }
        }

        private void Update() {
            if (_pressData == null || Time.unscaledTime - _pressTime < LONG_PRESS_TIME) {
                return;
            }

            var eventData = _pressData;
            _pressData = null;
            _longPressed = true;
            if (Panel != null) {
                Panel.OnSbButtonLongPress(eventData, gameObject);
            }
        }
    }
}
