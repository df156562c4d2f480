using System;
using UnityEngine;

namespace Brarator.Unity {
    public static class UnityExtensions {
        public static void Enable(this GameObject obj, bool bringToFront = false) {
            SbBehaviour.Enable(obj, bringToFront);
        }

        public static void Disable(this GameObject obj) {
            SbBehaviour.Disable(obj);
        }

        public static void SetEnabled(this GameObject obj, bool enabled) {
            SbBehaviour.SetEnabled(obj, enabled);
        }

        public static void SetLayerAndChildLayers(this GameObject obj, int layer) {
            obj.layer = layer;
            foreach (Transform child in obj.transform) {
                child.gameObject.SetLayerAndChildLayers(layer);
            }
        }

        /// <summary>
        /// Subscribes the object to the message bus, see <see cref="MessageManager.Subscribe{T}"/>.
        /// </summary>
        public static void Subscribe<T>(this object subscriber, Action<T> callback) where T : class {
            MessageManager.Subscribe(subscriber, callback);
        }
    }
}
