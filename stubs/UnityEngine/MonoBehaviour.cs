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

        #region Messages

        // The most derived method of that name taking the given argument types (none for most messages).
        internal static MethodInfo FindMessage(Type type, string message, params Type[] argTypes)
        {
            lock (_messageCache)
            {
                var key = (type, message + "/" + argTypes.Length);
                if (!_messageCache.TryGetValue(key, out var method))
                {
                    for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argTypes, null);
                    }
                    _messageCache[key] = method;
                }
                return method;
            }
        }

        // Calls the message if the script has it; an exception is logged and the loop goes on, as in Unity.
        internal object SendMessageNow(string message, params object[] args)
        {
            var method = FindMessage(GetType(), message, Array.ConvertAll(args, a => a.GetType()));
            if (method == null)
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
            var method = FindMessage(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, new object[0]), methodName);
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
