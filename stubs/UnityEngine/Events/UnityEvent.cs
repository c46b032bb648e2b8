// Stand-in for the Unity engine: UnityEvent, a list of parameterless listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>Removes every registration of that target and method.</summary>
        public void RemoveListener(UnityAction call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>Calls the listeners in the order they were added; ones added meanwhile wait for the next call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }
}
