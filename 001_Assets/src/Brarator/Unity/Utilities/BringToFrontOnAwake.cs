/*
 * Moves its object last among its siblings on Awake, so it draws above its UI siblings.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities {
    public class BringToFrontOnAwake : MonoBehaviour {
        void Awake() {
            gameObject.transform.SetAsLastSibling();
        }
    }
}
