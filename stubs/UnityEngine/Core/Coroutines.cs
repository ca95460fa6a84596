// Stand-in for Unity's coroutines and yield instructions, run by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float _seconds) { m_seconds = _seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;
        /// <summary>
        /// The end time is fixed when the object is made, so a kept instance does not wait again;
        /// Unity's starts counting at the first keepWaiting check and resets afterwards, so it can
        /// be reused.
        /// </summary>
        public WaitForSecondsRealtime(float _time) { m_until = Time.realtimeSinceStartup + _time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is modelled; Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    // A running coroutine: a stack of enumerators (nested routines) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitFor;
        internal float m_waitUntilTime;
        internal bool m_done;
        internal int m_lastFrame = -1;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _root)
        {
            m_owner = _owner;
            m_root = _root;
            m_stack.Push(_root);
        }

        internal void Stop() { m_done = true; }

        // True when the coroutine may run again in this phase.
        internal bool Ready(bool _endOfFrame)
        {
            object w = m_waitFor;
            if (w == null)
            {
                return !_endOfFrame;
            }
            if (w is WaitForEndOfFrame)
            {
                return _endOfFrame;
            }
            if (_endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= m_waitUntilTime;
            }
            if (w is Coroutine other)
            {
                return other.m_done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        // Runs the coroutine until its next yield; returns false when it has ended.
        internal bool Step()
        {
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    break;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                if (y is CustomYieldInstruction custom)
                {
                    m_stack.Push(custom);
                    m_waitFor = null;
                    return true;
                }
                m_waitFor = y;
                if (y is WaitForSeconds wfs)
                {
                    m_waitUntilTime = Time.time + wfs.m_seconds;
                }
                return true;
            }
            m_done = true;
            return false;
        }
    }
}
