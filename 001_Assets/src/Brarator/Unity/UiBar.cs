using UnityEngine;

namespace Brarator.Unity {
    /// <summary>
    /// A progress bar: scales its Fill across from 0 to 100 percent.
    /// </summary>
    public class UiBar : SbBehaviour {
        public Transform Fill;

        private float _percent;

        public float Percent {
            get { return _percent; }
            set {
                _percent = Mathf.Clamp(value, 0f, 100f);
                Fill.localScale = new Vector3(_percent / 100f, 1f, 1f);
            }
        }
    }
}
