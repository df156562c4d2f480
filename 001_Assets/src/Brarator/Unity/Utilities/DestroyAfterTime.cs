/*
 * Destroys its GameObject Delay seconds after Start; changing Delay afterwards has no effect.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities {
    [DisallowMultipleComponent]
    public class DestroyAfterTime : MonoBehaviour {
        public float Delay = 10;

        void Start() {
            Destroy(gameObject, Delay);
        }
    }
}
