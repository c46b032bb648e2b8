// Stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (the base of scripts and sound sources).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            m_GameObject.CollectInChildren(found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        /// <summary>This object's own components included; inactive objects skipped.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            m_GameObject.CollectInChildren(found, false);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
    }
}
