// Stand-in for UnityEngine.MonoBehaviour (Unity engine): messages found by reflection on public and
// private methods (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy,
// OnApplicationPause, OnApplicationQuit) and the coroutine calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _awoken;
        internal bool _started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        #region Messages

        internal static MethodInfo FindMessage(Type type, string message)
        {
            lock (_messageCache)
            {
                if (!_messageCache.TryGetValue((type, message), out var method))
                {
                    for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    }
                    _messageCache[(type, message)] = method;
                }
                return method;
            }
        }

        // Calls the message if the script has it; an exception is logged and the loop goes on, as in Unity.
        internal object SendMessageNow(string message, params object[] args)
        {
            var method = FindMessage(GetType(), message);
            if (method == null || method.GetParameters().Length != args.Length)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex, this);
            }
            return null;
        }

        internal void OnBecameActive()
        {
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Register(this);
                SendMessageNow("Awake");
            }
            if (enabled && _awoken && !_isDestroyed)
            {
                SendMessageNow("OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            StopAllCoroutines();
            if (enabled && _awoken)
            {
                SendMessageNow("OnDisable");
            }
        }

        internal void OnEnabledChanged(bool value)
        {
            if (_awoken)
            {
                SendMessageNow(value ? "OnEnable" : "OnDisable");
            }
        }

        internal void SendDestroy(bool wasActive)
        {
            if (_isDestroyed)
            {
                return;
            }
            StopAllCoroutines();
            if (_awoken)
            {
                if (wasActive && enabled)
                {
                    SendMessageNow("OnDisable");
                }
                SendMessageNow("OnDestroy");
                EngineLoop.Unregister(this);
            }
            _isDestroyed = true;
        }

        #endregion

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = FindMessage(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? new object[0] : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            _coroutines.Add(coroutine);
            EngineLoop.AddCoroutine(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.Root == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in _coroutines.ToArray())
            {
                c.Stop();
            }
        }

        #endregion
    }
}
