// Stand-in for the Unity engine: the base of every engine object (name, identity, Instantiate, Destroy, null-equality).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;

        [NonSerialized] internal int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_Asset;
        internal string m_Name = string.Empty;

        // A component has no name of its own: it shares its GameObject's.
        public string name
        {
            get { return this is Component c && c.m_GameObject is GameObject go ? go.m_Name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject is GameObject go) go.m_Name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        /// <summary>
        /// A GameObject or component copies its whole hierarchy (references into it point at the copy); anything
        /// else is copied field by field. The copy is named name + "(Clone)".
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Instantiate(original);
        }

        /// <summary>Ends the object at the end of the frame (OnDisable, OnDestroy); from then on it equals null.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (!World.DestroyQueue.Contains(obj)) World.DestroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T found) return found;
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T t) return t;
            }
            return null;
        }

        /// <summary>Keeps the object (a component's GameObject) when Application.LoadLevel changes scene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.m_GameObject : target as GameObject;
            if (go != null) go.m_DontDestroyOnLoad = true;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed, yNull = (object)y == null || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
