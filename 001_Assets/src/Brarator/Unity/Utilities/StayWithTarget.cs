using UnityEngine;

namespace Brarator.Unity.Utilities {
    /// <summary>
    /// Keeps the object on its target's position (and rotation, when asked) each frame.
    /// </summary>
    public class StayWithTarget : MonoBehaviour {
        public GameObject Target;
        public bool ApplyRotation = true;

        private void LateUpdate() {
            if (Target == null) {
                return;
            }

            transform.position = Target.transform.position;
            if (ApplyRotation) {
                transform.rotation = Target.transform.rotation;
            }
        }
    }
}
