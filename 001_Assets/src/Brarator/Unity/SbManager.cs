/*
 * Generic singleton base. The first instance of each T to wake owns a static slot, which C# keeps
 * separate for each T, and forwards Unity lifecycle calls to the abstract hooks. Later instances
 * destroy their own GameObject.
 */
using UnityEngine;

namespace Brarator.Unity {
    public abstract class SbManager<T> : SbBehaviour where T : SbManager<T> {
        /// <summary>
        /// The current singleton instance.
        /// </summary>
        private static T _instance;

        public static T Instance => _instance;

        public void Awake() {
            if (_instance != null) {
                Destroy(gameObject);
                return;
            }

            // DontDestroyOnLoad only applies to root objects, so nested managers stay tied to
            // their scene.
            if (transform.parent == null) {
                DontDestroyOnLoad(gameObject);
            }

            _instance = (T)this;
            OnManagerAwake();
        }

        public void Start() {
            OnManagerStart();
        }

        public void OnDestroy() {
            // A destroyed duplicate also receives OnDestroy, so only the owning instance clears
            // the slot; OnManagerDestroy still runs for duplicates.
            if (_instance == this) {
                _instance = null;
            }

            OnManagerDestroy();
        }

        public void Update() {
            OnManagerUpdate();
        }

        protected abstract void OnManagerAwake();
        protected abstract void OnManagerStart();
        protected abstract void OnManagerDestroy();
        protected abstract void OnManagerUpdate();
    }
}
