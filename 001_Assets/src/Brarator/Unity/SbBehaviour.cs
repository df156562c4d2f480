using System.Collections.Generic;
using UnityEngine;

namespace Brarator.Unity {
    /// <summary>
    /// Base of every panel, list element and manager: shows, hides and orders its own object.
    /// </summary>
    public class SbBehaviour : MonoBehaviour {
        public void Enable(bool bringToFront = false) {
            Enable(gameObject, bringToFront);
        }

        public void Disable() {
            Disable(gameObject);
        }

        public void BringToFront() {
            transform.SetAsLastSibling();
        }

        public void SendToBack() {
            transform.SetAsFirstSibling();
        }

        public void Destroy() {
            Destroy(gameObject);
        }

        public static void Enable(GameObject obj, bool bringToFront = false) {
            if (!obj.activeSelf) {
                obj.SetActive(true);
            }

            if (bringToFront) {
                obj.transform.SetAsLastSibling();
            }
        }

        public static void Disable(GameObject obj) {
            if (obj != null && obj.activeSelf) {
                obj.SetActive(false);
            }
        }

        public static void SetEnabled(GameObject obj, bool enabled) {
            if (enabled) {
                Enable(obj);
            } else {
                Disable(obj);
            }
        }

        public static void SetEnabled(GameObject[] objs, bool enabled) {
            foreach (var obj in objs) {
                SetEnabled(obj, enabled);
            }
        }

        /// <summary>
        /// All loaded objects of type T, the inactive ones too when asked.
        /// </summary>
        public static IEnumerable<T> GetAllInScene<T>(bool includeInactive = false) where T : Object {
            return FindObjectsOfType<T>(includeInactive);
        }
    }
}
