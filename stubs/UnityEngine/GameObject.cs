// Stand-in for the Unity engine: a GameObject, its components and its active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // [0] is always the object's RectTransform.
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_DontDestroyOnLoad;

        public GameObject(string name)
        {
            m_Name = name;
            var t = new RectTransform();
            t.m_GameObject = this;
            m_Components.Add(t);
            World.Objects.Add(this);
        }

        // A bare object for the copier, which fills in every field itself.
        internal GameObject(bool bare)
        {
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        /// <summary>Activation wakes what becomes active (Awake once, OnEnable); deactivation sends OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            World.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the components a [RequireComponent] names first; a live active object wakes the new ones at once.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && FindComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            c.m_Asset = m_Asset;
            m_Components.Add(c);
            if (c is MonoBehaviour mb && !World.Held && !m_Asset && activeInHierarchy) mb.Wake();
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Depth first, self first; objects inactive in the hierarchy are skipped, as by Unity's default.
        internal void CollectInChildren<T>(List<T> found, bool firstOnly)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(found, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }
    }
}
