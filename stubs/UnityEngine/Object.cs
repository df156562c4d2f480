// Stand-in for UnityEngine.Object (Unity engine): identity, name, Unity's fake null,
// Destroy at the end of the frame, DestroyImmediate, DontDestroyOnLoad, Instantiate (a clone whose
// inner references point inside the clone) and FindObject(s)OfType over the live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId = 1;

        private readonly int _instanceId = _nextInstanceId++;
        internal bool _isDestroyed;
        private string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        #region Fake null

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            _isDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._keepOnLoad = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (var go in GameObject.AllLive)
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T asT)
                {
                    found.Add(asT);
                }
                foreach (var c in go.Components)
                {
                    if (c is T t && (includeInactive || !(c is Behaviour b) || b.enabled))
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        // The clone of the object (with its children and components), placed before its scripts Awake.
        private static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (T)CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var cloneGo = sourceGo.CloneTree(map);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopySerializedFields(from, (Component)pair.Value, map);
                }
            }
            place?.Invoke(cloneGo.transform);
            cloneGo.AwakeTree();
            return (T)map[original];
        }

        private static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in InstanceFields(original.GetType(), typeof(Object)))
            {
                f.SetValue(copy, f.GetValue(original));
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> InstanceFields(Type type, Type stopAt)
        {
            for (var t = type; t != null && t != stopAt && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        // Unity copies the serialised fields: the public fields of a serialisable type in the game's scripts,
        // and the state the engine's own components keep. The clone's other fields keep their initial values.
        private static void CopySerializedFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fromBehaviour)
            {
                ((Behaviour)to).enabled = fromBehaviour.enabled;
            }
            foreach (var f in InstanceFields(from.GetType(), typeof(MonoBehaviour)))
            {
                if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(Component) || f.IsInitOnly)
                {
                    continue;
                }
                if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    f.SetValue(to, CloneValue(f.GetValue(from), map, true));
                }
                else if (IsSerializedField(f))
                {
                    f.SetValue(to, CloneValue(f.GetValue(from), map, false));
                }
            }
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            return f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.Assembly == typeof(Object).Assembly && type.IsValueType)
                   || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !type.IsGenericType);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, bool engineState)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var inner) ? inner : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, engineState), i);
                }
                return copy;
            }
            var type = value.GetType();
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(CloneValue(item, map, engineState));
                }
                return copy;
            }
            if (engineState || type.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            // A [Serializable] class or struct of the game: a new value with its serialised fields copied.
            var clone = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            foreach (var f in InstanceFields(type, null))
            {
                if (IsSerializedField(f))
                {
                    f.SetValue(clone, CloneValue(f.GetValue(value), map, false));
                }
            }
            return clone;
        }

        #endregion
    }
}
