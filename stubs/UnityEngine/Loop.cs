// Stand-in for Unity's player loop and Time (Unity engine). The engine does not run by itself: the
// player (or a test) calls EngineLoop.RunFrame() once per frame. A frame runs Start for new scripts,
// FixedUpdate, Update, the coroutines, LateUpdate, OnGUI, the end-of-frame coroutines, then the
// destroys that are due; Application.Quit ends the loop at the end of that frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object Target, float At)> _destroys = new List<(Object, float)>();
        private static readonly List<Action> _posted = new List<Action>();
        private static string _persistentDataPath;
        private static float _fixedTimeDue;

        /// <summary>Seconds of game time that RunFrame() advances per frame.</summary>
        public static float FrameDeltaTime { get; set; } = 1f / 60f;

        /// <summary>Set once Application.Quit has ended the loop.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>The folder that Application.persistentDataPath returns (created on first use).</summary>
        public static string PersistentDataPath
        {
            get { return _persistentDataPath ?? Path.Combine(Path.GetTempPath(), "ThePit", "persistent"); }
            set { _persistentDataPath = value; }
        }

        internal static bool QuitRequested { get; set; }

        public static void RunFrame()
        {
            RunFrame(FrameDeltaTime);
        }

        public static void RunFrame(float deltaTime)
        {
            if (HasQuit)
            {
                return;
            }
            Time.Advance(deltaTime);
            BeginInputFrame();
            RunPosted();

            foreach (var mb in Live())
            {
                if (!mb._started && !mb._isDestroyed && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    if (mb.SendMessageNow("Start") is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate as often as fixed steps fit into the time passed (at most a third of a second's worth per frame, as in Unity).
            _fixedTimeDue = Math.Min(_fixedTimeDue + Time.deltaTime, 1f / 3f);
            while (_fixedTimeDue >= Time.fixedDeltaTime)
            {
                _fixedTimeDue -= Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Send("Update");
            ResumeCoroutines(false);
            Send("LateUpdate");
            Send("OnGUI");
            ResumeCoroutines(true);
            RunDueDestroys();
            EndInputFrame();

            if (QuitRequested)
            {
                Shutdown();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script, as when the app goes to or leaves the background.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in Live())
            {
                if (mb.gameObject.IsLive)
                {
                    mb.SendMessageNow("OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Ends the loop as quitting the app does: OnApplicationQuit to every script, then every object is destroyed.</summary>
        public static void Shutdown()
        {
            foreach (var mb in Live())
            {
                if (mb.gameObject.IsLive)
                {
                    mb.SendMessageNow("OnApplicationQuit");
                }
            }
            foreach (var go in GameObject.AllLive.Where(g => g.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            HasQuit = true;
        }

        /// <summary>Clears everything (objects, clock, input, log handler, quit flag) so a new run can start in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllLive.Where(g => g.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            GameObject.AllLive.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            lock (_posted)
            {
                _posted.Clear();
            }
            Time.ResetClock();
            _fixedTimeDue = 0f;
            ResetInput();
            Debug.logger.logHandler = new ConsoleLogHandler();
            UnityEngine.EventSystems.EventSystem.current = null;
            QuitRequested = false;
            HasQuit = false;
        }

        #region Internal

        internal static void Register(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            _behaviours.Remove(mb);
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            _coroutines.Add(coroutine);
        }

        internal static void QueueDestroy(Object target, float at)
        {
            _destroys.Add((target, at));
        }

        /// <summary>Runs the action at the start of the next frame, on the loop's thread.</summary>
        internal static void Post(Action action)
        {
            lock (_posted)
            {
                _posted.Add(action);
            }
        }

        private static void RunPosted()
        {
            Action[] actions;
            lock (_posted)
            {
                actions = _posted.ToArray();
                _posted.Clear();
            }
            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return _behaviours.ToArray().Where(mb => !mb._isDestroyed);
        }

        private static void Send(string message)
        {
            foreach (var mb in Live())
            {
                if (mb._started && !mb._isDestroyed && mb.isActiveAndEnabled)
                {
                    mb.SendMessageNow(message);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            _coroutines.RemoveAll(c => c.IsDone);
            foreach (var c in _coroutines.ToArray())
            {
                c.ResumeIfReady(endOfFrame);
            }
        }

        private static void RunDueDestroys()
        {
            var due = _destroys.Where(d => d.At <= Time.time).ToArray();
            _destroys.RemoveAll(d => d.At <= Time.time);
            foreach (var d in due)
            {
                if (d.Target)
                {
                    d.Target.DestroyNow();
                }
            }
        }

        #endregion
    }

    public static class Time
    {

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        /// <summary>Nothing scales time, so the unscaled clock is the loop's own (frames advance it): waits are the same in a slow test run.</summary>
        public static float unscaledTime => time;

        public static float fixedDeltaTime => 0.02f;

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }
}
