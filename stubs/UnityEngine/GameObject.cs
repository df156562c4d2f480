// Stand-in for UnityEngine.GameObject (Unity engine): active flags, layer, the component list,
// AddComponent/GetComponent*, the clone made by Instantiate and the live-object registry the loop walks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> AllLive = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();
        internal bool _keepOnLoad;
        internal bool _isAsset;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        private GameObject(string name, bool withTransform)
        {
            this.name = name;
            AllLive.Add(this);
            if (withTransform)
            {
                AttachComponent(new Transform());
            }
        }

        // A prefab or other asset loaded from a bundle: not in the scene, so its scripts never run.
        internal static GameObject CreateAsset(string name)
        {
            var asset = new GameObject(name);
            AllLive.Remove(asset);
            asset._isAsset = true;
            return asset;
        }

        internal bool IsLive => activeInHierarchy && !transform.root.gameObject._isAsset;

        public Transform transform => (Transform)Components[0];

        public int layer { get; set; }

        /// <summary>The tag; Camera.main is the camera tagged "MainCamera".</summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            if (value)
            {
                _activeSelf = true;
                if (IsLive)
                {
                    AwakeTree();
                }
            }
            else
            {
                if (IsLive)
                {
                    DisableTree();
                }
                _activeSelf = false;
            }
        }

        // Awake (and OnEnable) for every object of this tree that just became active in the hierarchy.
        internal void AwakeTree()
        {
            if (!IsLive || _isDestroyed)
            {
                return;
            }
            foreach (var c in Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.OnBecameActive();
                }
            }
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        // OnDisable for every object of this tree that is about to leave the active hierarchy.
        internal void DisableTree()
        {
            foreach (var go in TreeActive(this))
            {
                go.SendDisable();
            }
        }

        private void SendDisable()
        {
            foreach (var c in Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.OnBecameInactive();
                }
            }
        }

        private static IEnumerable<GameObject> TreeActive(GameObject root)
        {
            if (!root._activeSelf)
            {
                yield break;
            }
            yield return root;
            foreach (var child in root.transform.Children.ToArray())
            {
                foreach (var go in TreeActive(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            if (component is MonoBehaviour mb && IsLive)
            {
                mb.OnBecameActive();
            }
            return component;
        }

        private void AttachComponent(Component component)
        {
            component._gameObject = this;
            Components.Add(component);
        }

        private void ReplaceTransform(Transform replacement)
        {
            var old = transform;
            replacement._gameObject = this;
            replacement.CopyLocalFrom(old);
            Components[0] = replacement;
            replacement.TakeTreeFrom(old);
            old._isDestroyed = true;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        }

        internal T[] GetComponents<T>()
        {
            return Components.Where(c => c is T && c).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    var found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        internal void RemoveComponent(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                mb.SendDestroy(IsLive);
            }
            component._isDestroyed = true;
            Components.Remove(component);
        }

        #endregion

        #region Clone and destroy

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name, false);
            clone.layer = layer;
            clone.tag = tag;
            clone._activeSelf = _activeSelf;
            map[this] = clone;
            foreach (var c in Components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AttachComponent(copy);
                map[c] = copy;
            }
            clone.transform.CopyLocalFrom(transform);
            foreach (var child in transform.Children)
            {
                var childClone = child.gameObject.CloneTree(map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        internal override void DestroyNow()
        {
            if (_isDestroyed)
            {
                return;
            }
            bool wasActive = IsLive;
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var c in Components.ToArray().Reverse())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.SendDestroy(wasActive);
                }
                c._isDestroyed = true;
            }
            transform.Detach();
            AllLive.Remove(this);
            _isDestroyed = true;
        }

        #endregion
    }
}
