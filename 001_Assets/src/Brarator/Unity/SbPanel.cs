/*
 * Base for UI panels, plus the events announced when a panel appears or disappears. Awake, Start
 * and OnDestroy each queue a canvas refresh with PanelManager, log, then call the matching
 * abstract hook. InternalShow enables the panel, calls SendToBack or BringToFront, runs
 * OnPanelShow and publishes UiPanelShowEventArgs; Hide does the reverse and can destroy the
 * object. Update grows the ScaleInOnShow objects to full size over about a tenth of a second. The
 * font scale lives in the shared config.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity {
    /// <summary>
    /// Published through MessageManager once a panel has shown; Source is that panel.
    /// </summary>
    public class UiPanelShowEventArgs : SbUnityEventArgs {
        public readonly SbPanel Source;

        public UiPanelShowEventArgs(SbPanel source) {
            Source = source;
        }
    }

    /// <summary>
    /// Published after a panel hides, before any DestroyOnHide destruction.
    /// </summary>
    public class UiPanelHideEventArgs : SbUnityEventArgs {
        public readonly SbPanel Source;

        public UiPanelHideEventArgs(SbPanel source) {
            Source = source;
        }
    }

    public abstract class SbPanel : SbBehaviour {
        private const float FONT_SCALE_MIN = 0.7f;
        private const float FONT_SCALE_MAX = 1.1f;

        public bool AlwaysOnBottom;
        public bool DestroyOnHide;
        public bool HideStatusBar;
        public bool CloseOnDisconnect;
        public bool IsCriticalPanel;

        // Optional scale on show animation control
        public GameObject[] ScaleInOnShow;
        /// <summary>
        /// Scale-in progress from 0 to 1; at 1 or above, the animation is idle.
        /// </summary>
        private float _scaleProgress;

        protected abstract void OnPanelAwake();
        protected abstract void OnPanelStart();
        protected abstract void OnPanelDestroy();
        protected abstract void OnPanelShow();
        protected abstract void OnPanelHide();
        protected abstract void OnPanelUpdate();

        // Get the font scale for all panels
        public static float FontScale => SbConfigManager.GetFontScale();

        public void Awake() {
            PanelManager.QueueCanvasRefresh();

            Debug.Log("SbPanel.Awake " + GetType().Name);
            OnPanelAwake();
        }

        public void Start() {
            PanelManager.QueueCanvasRefresh();

            Debug.Log("SbPanel.Start " + GetType().Name);
            OnPanelStart();
        }

        public void OnDestroy() {
            PanelManager.QueueCanvasRefresh();

            Debug.Log("SbPanel.Destroy " + GetType().Name);
            OnPanelDestroy();
        }

        public void Update() {
            UpdateScaleIn();
            OnPanelUpdate();
        }

        private void UpdateScaleIn() {
            if (ScaleInOnShow == null || ScaleInOnShow.Length <= 0 || _scaleProgress >= 1f) {
                return;
            }

            // Ten units per second means about 0.1 s. At 60 fps each frame adds about 0.167, so
            // progress reaches 1 in six frames. Progress starts at 0, so the scale-in also runs
            // once before any show.
            _scaleProgress += Time.deltaTime * 10f;
            if (_scaleProgress >= 1f) {
                foreach (var obj in ScaleInOnShow) {
                    if (obj != null) {
                        // Snaps to exactly one so rounding leaves no partial scale.
                        obj.transform.localScale = Vector3.one;
                    }
                }
            } else {
                ApplyScaleProgress();
            }
        }

        private void ApplyScaleProgress() {
            // Z stays at 1, so only X and Y grow.
            var vec3 = new Vector3(_scaleProgress, _scaleProgress, 1f);
            foreach (var obj in ScaleInOnShow) {
                if (obj != null) {
                    obj.transform.localScale = vec3;
                }
            }
        }

        internal void InternalShow() {
            // Restarting just above zero and applying it at once keeps the objects from appearing
            // at full size before the animation begins.
            _scaleProgress = 0.01f;
            ApplyScaleProgress();

            PanelManager.QueueCanvasRefresh();

            Debug.Log("SbPanel.Show " + GetType().Name);
            Enable();

            if (AlwaysOnBottom) {
                SendToBack();
            } else {
                BringToFront();
            }

            OnPanelShow();
            var args = new UiPanelShowEventArgs(this);
            MessageManager.Publish(args);
        }

        public void Hide() {
            PanelManager.QueueCanvasRefresh();

            Debug.Log("SbPanel.Hide " + GetType().Name);
            Disable();

            OnPanelHide();
            var args = new UiPanelHideEventArgs(this);
            MessageManager.Publish(args);

            // Destroy is deferred to the end of the frame, so hide subscribers still see a live
            // object.
            if (DestroyOnHide) {
                Destroy(gameObject);
            }
        }

        internal virtual void OnEscapePressed() {
            Hide();
        }

        internal virtual void OnEnterPressed() { }

        internal virtual void OnTabPressed(SbTextInput activeInput) { }

        internal virtual void TestKeyInputs() { }

        internal virtual void OnMouseButton(int index) {
            // Mouse button index 3 acts like Escape, which by default hides the panel.
            if (index == 3) {
                OnEscapePressed();
            }
        }

        internal virtual void OnSbButtonClick(PointerEventData eventData, GameObject buttonObj) { }
        internal virtual void OnSbButtonDown(PointerEventData eventData, GameObject buttonObj) { }
        internal virtual void OnSbButtonEnter(PointerEventData eventData, GameObject buttonObj) { }
        internal virtual void OnSbButtonExit(PointerEventData eventData, GameObject buttonObj) { }
        internal virtual void OnSbButtonUp(PointerEventData eventData, GameObject buttonObj) { }
        internal virtual void OnSbButtonLongPress(PointerEventData eventData, GameObject buttonObj) { }

        /// <summary>
        /// Steps up by 0.1 and wraps from the maximum to the minimum, so 1.1 becomes 0.7; the
        /// config is saved after every change.
        /// </summary>
        public void ScaleFontSizeUp() {
            var config = SbConfigManager.GetConfig();
            if (config.FontScale >= FONT_SCALE_MAX) {
                config.FontScale = FONT_SCALE_MIN;
            } else {
                config.FontScale += 0.1f;
            }

            SbConfigManager.Save();
        }

        public void ScaleFontSizeDown() {
            var config = SbConfigManager.GetConfig();
            // Mirror of ScaleFontSizeUp: at 0.7 or below, the scale wraps to 1.1.
            if (config.FontScale <= FONT_SCALE_MIN) {
                config.FontScale = FONT_SCALE_MAX;
            } else {
                config.FontScale -= 0.1f;
            }

            SbConfigManager.Save();
        }
    }
}
