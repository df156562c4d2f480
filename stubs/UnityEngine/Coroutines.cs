// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine): Coroutine,
// YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction,
// AsyncOperation; nested IEnumerators run inside the coroutine that yields them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            _waitUntil = Time.unscaledTime + time;
        }

        public override bool keepWaiting => Time.unscaledTime < _waitUntil;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Condition
        }

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private WaitKind _wait;
        private int _readyFrame;
        private float _resumeAt;
        private Func<bool> _condition;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal string MethodName { get; }

        internal bool IsDone { get; private set; }

        internal void Stop()
        {
            IsDone = true;
            _owner._coroutines.Remove(this);
        }

        // Called by the loop after Update (endOfFrame false) and at the end of the frame (true).
        internal void ResumeIfReady(bool endOfFrame)
        {
            if (IsDone)
            {
                return;
            }
            bool ready;
            switch (_wait)
            {
                case WaitKind.NextFrame:
                    ready = !endOfFrame && Time.frameCount >= _readyFrame;
                    break;
                case WaitKind.Seconds:
                    ready = !endOfFrame && Time.time >= _resumeAt;
                    break;
                case WaitKind.EndOfFrame:
                    ready = endOfFrame;
                    break;
                case WaitKind.Condition:
                    ready = !endOfFrame && _condition();
                    break;
                default:
                    ready = false;
                    break;
            }
            if (ready)
            {
                Step();
            }
        }

        internal void Step()
        {
            _wait = WaitKind.None;
            while (!IsDone)
            {
                if (_owner._isDestroyed)
                {
                    Stop();
                    return;
                }
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex, _owner);
                    Stop();
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                if (!WaitFor(top.Current))
                {
                    return;
                }
            }
        }

        // Sets up the wait for a yielded value; returns true when the coroutine goes on at once.
        private bool WaitFor(object yielded)
        {
            switch (yielded)
            {
                case WaitForSeconds seconds:
                    _wait = WaitKind.Seconds;
                    _resumeAt = Time.time + seconds.Seconds;
                    return false;
                case WaitForEndOfFrame _:
                    _wait = WaitKind.EndOfFrame;
                    return false;
                case CustomYieldInstruction custom:
                    _wait = WaitKind.Condition;
                    _condition = () => !custom.keepWaiting;
                    return false;
                case AsyncOperation operation:
                    _wait = WaitKind.Condition;
                    _condition = () => operation.isDone;
                    return false;
                case Coroutine other:
                    _wait = WaitKind.Condition;
                    _condition = () => other.IsDone;
                    return false;
                case IEnumerator nested:
                    _stack.Push(nested);
                    return true;
                default:
                    _wait = WaitKind.NextFrame;
                    _readyFrame = Time.frameCount + 1;
                    return false;
            }
        }
    }
}
