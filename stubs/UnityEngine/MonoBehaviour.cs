// Stand-in for the Unity engine: MonoBehaviour, the base of scripts; its lifecycle state and StartCoroutine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_OnEnableSent;

        /// <summary>Runs the routine's first step at once, then resumes it each frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            World.Coroutines.Add(c);
            c.Step();
            return c;
        }

        // Awake once, then OnEnable if still active.
        internal void Wake()
        {
            if (m_Destroyed || m_Asset) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                World.Send(this, "Awake");
            }
            if (!m_OnEnableSent && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_OnEnableSent = true;
                World.Send(this, "OnEnable");
            }
        }

        // Leaving the active hierarchy stops the coroutines and sends OnDisable.
        internal void Sleep()
        {
            World.StopCoroutines(this);
            if (!m_OnEnableSent) return;
            m_OnEnableSent = false;
            World.Send(this, "OnDisable");
        }
    }
}
