// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested, its first step at once)
    /// and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private long m_YieldFrame;
        private double m_Until;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Resumable in a later frame than the yield, once what it waits for is over.
        internal bool Ready
        {
            get
            {
                if (m_YieldFrame >= World.FrameCount) return false;
                switch (m_Wait)
                {
                    case WaitForSeconds _: return World.Now + 1e-6 >= m_Until;
                    case Coroutine c: return c.m_Done;
                    case ResourceRequest r: return r.isDone;
                    default: return true;
                }
            }
        }

        internal void Step()
        {
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && other.m_Done) continue;
                m_Wait = y;
                m_YieldFrame = World.FrameCount;
                if (y is WaitForSeconds w) m_Until = World.Now + w.m_Seconds;
                return;
            }
            m_Done = true;
        }
    }
}
