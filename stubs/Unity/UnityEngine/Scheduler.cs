// Stand-in for the Unity player's invoke and coroutine runner (Unity engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;      // < 0: once
            public bool Cancelled;
        }

        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal static void Clear()
        {
            _invokes.Clear();
            foreach (Coroutine co in _coroutines)
            {
                co._done = true;
            }
            _coroutines.Clear();
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, time), Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in _invokes)
            {
                if (e.Owner == (object)owner && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            _invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in _invokes)
            {
                if (!e.Cancelled && e.Owner == (object)owner && (method == null || e.Method == method))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (e.Cancelled || e.Due > Time.time)
                {
                    continue;
                }
                if (e.Owner._destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Rate < 0f)
                {
                    e.Cancelled = true;
                }
                else
                {
                    e.Due += e.Rate;
                    if (e.Due <= Time.time)
                    {
                        e.Due = Time.time + e.Rate;
                    }
                }
                MethodInfo m = Messages.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                Messages.Call(e.Owner, m, null);
            }
            _invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine is logged here and gives null, whereas Unity's StartCoroutine throws
            // a NullReferenceException.
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner._destroyed || owner._gameObject == null || !owner._gameObject._activeState)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co._owner == (object)owner)
            {
                Finish(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._owner == (object)owner)
                {
                    Finish(co);
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co._done = true;
            _coroutines.Remove(co);
        }

        // endOfFrame: the WaitForEndOfFrame pass; otherwise the pass after Update.
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done)
                {
                    continue;
                }
                if (co._owner._destroyed || co._owner._gameObject == null || !co._owner._gameObject._activeState)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (Time.frameCount < co._notBeforeFrame || co._endOfFrame != endOfFrame)
            {
                return false;
            }
            object w = co._wait;
            if (w is WaitForSeconds)
            {
                return Time.time >= co._waitUntil;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w)._done;
            }
            return true;
        }

        // Runs the coroutine up to its next yield.
        static void Step(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co._stack.Push((IEnumerator)y);
                    continue;
                }
                co._wait = y;
                co._endOfFrame = y is WaitForEndOfFrame;
                co._notBeforeFrame = co._endOfFrame && EngineLoop.InFrame ? Time.frameCount : Time.frameCount + 1;
                if (y is WaitForSeconds)
                {
                    co._waitUntil = Time.time + ((WaitForSeconds)y)._seconds;
                }
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    // A running coroutine; yielding it waits until it finishes.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _waitUntil;
        internal int _notBeforeFrame;
        internal bool _endOfFrame;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Returned by Application.LoadLevelAsync: done once the level has loaded.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress
        {
            // Only 0 before completion and 1 after, whereas Unity reports in-between values while
            // the operation runs.
            get { return isDone ? 1f : 0f; }
        }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
