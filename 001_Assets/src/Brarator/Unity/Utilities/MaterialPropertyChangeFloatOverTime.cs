/*
 * Ping-pongs a float shader property on several materials between StartValue and EndValue, using
 * the same timing rules as the colour version.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities {
    public class MaterialPropertyChangeFloatOverTime : MonoBehaviour {
        public Material[] Targets;
        public string PropertyName = "_Saturation";
        public float StartValue = 0;
        public float EndValue = 1;
        /// <summary>
        /// Duration in seconds of one leg, so 2 means going from 0 to 1 takes two seconds.
        /// </summary>
        public float Speed = 1;
        public float StartDelay = 0;
        public bool Loop = true;

        private float _elapsedTime;
        private bool _loopInverse;

        public void Start() {
            _loopInverse = false;
            _elapsedTime = 0f;
            enabled = true;
            Set(StartValue);
        }

        public void Stop() {
            _loopInverse = false;
            _elapsedTime = 0f;
            // Disabling stops Update; calling Start again re-enables the component and resets the
            // property to StartValue.
            enabled = false;
        }

        public void Set(float value) {
            foreach (var target in Targets) {
                if (target != null) {
                    target.SetFloat(PropertyName, value);
                }
            }
        }

        private void Update() {
            if (Targets == null || Targets.Length == 0) {
                return;
            }

            // With Loop off, the first completed leg sets _loopInverse, and the next Update calls
            // Stop, which disables the component.
            if (!Loop && _loopInverse) {
                Stop();
                return;
            }

            if (StartDelay > 0) {
                StartDelay -= Time.deltaTime;
                return;
            }

            _elapsedTime += Time.deltaTime;

            if (_elapsedTime >= Speed) {
                _loopInverse = !_loopInverse;
                _elapsedTime -= Speed;
            } else {
                // Example: Speed 2 and elapsed 0.5 on the forward leg give Lerp(0, 1, 0.25) = 0.25
                // with the default values.
                Set(_loopInverse ? Mathf.Lerp(EndValue, StartValue, _elapsedTime / Speed) : Mathf.Lerp(StartValue, EndValue, _elapsedTime / Speed));
            }
        }
    }
}
