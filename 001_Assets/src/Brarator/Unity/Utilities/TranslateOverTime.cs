using UnityEngine;

namespace Brarator.Unity.Utilities {
    /// <summary>
    /// Moves the object along MoveDirection (units per second) and turns it about its up axis (turns per second).
    /// </summary>
    public class TranslateOverTime : MonoBehaviour {
        public bool Move;
        public Vector3 MoveDirection = Vector3.forward;
        public float MoveSpeed = 1;
        public bool Rotate;
        public float RotateSpeed = 1;

        private void Update() {
            if (Move) {
                transform.Translate(MoveDirection * MoveSpeed * Time.deltaTime);
            }

            if (Rotate) {
                transform.Rotate(Vector3.up, RotateSpeed * 360f * Time.deltaTime);
            }
        }
    }
}
