/*
 * Each frame turns to face Target and, if Rotate is set, orbits it about RotationDirection at 20 ×
 * RotateSpeed degrees per second, which is 18 s per lap at speed 1.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities {
    public class LookAtTargetAndRotate : MonoBehaviour {
        public GameObject Target;
        public bool Rotate;
        public float RotateSpeed = 1;
        public Vector3 RotationDirection = new Vector3(0, 1, 0);

        public void Update() {
            if (Target != null) {
                transform.LookAt(Target.transform);
                if (Rotate) {
                    transform.RotateAround(Target.transform.position, RotationDirection, 20 * Time.deltaTime * RotateSpeed);
                }
            }
        }
    }
}
