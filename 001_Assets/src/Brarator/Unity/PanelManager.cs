using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity {
    /// <summary>
    /// Knows every panel in the scene (the inactive ones too), shows them, and hands the top panel
    /// the escape, enter and tab keys and the mouse buttons each frame.
    /// </summary>
    public class PanelManager : SbManager<PanelManager> {
        private const int MOUSE_BUTTON_COUNT = 7;

        private static bool _refreshQueued = true;

        private readonly List<SbPanel> _panels = new List<SbPanel>();
        private readonly List<SbPanel> _temporaryHidden = new List<SbPanel>();

        protected override void OnManagerAwake() {
            RefreshPanels();
        }

        protected override void OnManagerStart() { }

        protected override void OnManagerDestroy() { }

        protected override void OnManagerUpdate() {
            if (_refreshQueued) {
                RefreshPanels();
            }

            var top = GetTopPanel();
            if (top == null) {
                return;
            }

            var activeInput = EventSystem.current == null ? null : SbKeyInput.ActiveInput;
            if (SbKeyInput.GetEscapeKeyDown(top)) {
                top.OnEscapePressed();
            } else if (SbKeyInput.GetEnterDown(top)) {
                top.OnEnterPressed();
            } else if (SbKeyInput.GetTabDown(top)) {
                top.OnTabPressed(activeInput);
            } else if (activeInput == null && SbKeyInput.CanTestKeys(top)) {
                top.TestKeyInputs();
            }

            for (var i = 0; i < MOUSE_BUTTON_COUNT; i++) {
                if (Input.GetMouseButtonDown(i)) {
                    top.OnMouseButton(i);
                }
            }
        }

        public static void QueueCanvasRefresh() {
            _refreshQueued = true;
        }

        public static T ShowPanel<T>() where T : SbPanel {
            var panel = GetPanel<T>();
            if (panel == null) {
                Debug.LogError("PanelManager.ShowPanel: no " + typeof(T).Name + " in the scene");
                return null;
            }

            Instance._temporaryHidden.Remove(panel);
            panel.InternalShow();
            return panel;
        }

        public static T GetPanel<T>() where T : SbPanel {
            if (Instance == null) {
                return null;
            }

            if (_refreshQueued) {
                Instance.RefreshPanels();
            }

            return (T)Instance._panels.FirstOrDefault(p => p != null && p.GetType() == typeof(T));
        }

        public static void HideNonCriticalPanels() {
            if (Instance == null) {
                return;
            }

            foreach (var panel in Instance.GetVisiblePanels().Where(p => !p.IsCriticalPanel).ToArray()) {
                panel.Hide();
            }
        }

        /// <summary>
        /// Hides every visible panel but one without calling their hide hooks, until UnhideAllTemporaryHidden.
        /// </summary>
        public static void TemporaryHideAll(SbPanel except) {
            if (Instance == null) {
                return;
            }

            foreach (var panel in Instance.GetVisiblePanels().Where(p => p != except).ToArray()) {
                panel.Disable();
                Instance._temporaryHidden.Add(panel);
            }
        }

        public static void UnhideAllTemporaryHidden() {
            if (Instance == null) {
                return;
            }

            foreach (var panel in Instance._temporaryHidden) {
                if (panel != null) {
                    panel.Enable();
                }
            }

            Instance._temporaryHidden.Clear();
        }

        /// <summary>
        /// The visible panel drawn last, the critical panels (huds, popups) left out when asked.
        /// </summary>
        public SbPanel GetTopPanel(bool ignoreCriticalPanels = false) {
            return GetVisiblePanels()
                .Where(p => !ignoreCriticalPanels || !p.IsCriticalPanel)
                .OrderBy(p => p.transform.GetSiblingIndex())
                .LastOrDefault();
        }

        public IEnumerable<SbPanel> GetAllPanels() {
            if (_refreshQueued) {
                RefreshPanels();
            }

            return _panels.Where(p => p != null);
        }

        private IEnumerable<SbPanel> GetVisiblePanels() {
            return GetAllPanels().Where(p => p.gameObject.activeSelf);
        }

        private void RefreshPanels() {
            _refreshQueued = false;
            _panels.Clear();
            _panels.AddRange(GetAllInScene<SbPanel>(true));
        }
    }
}
