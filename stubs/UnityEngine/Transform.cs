// Stand-in for the Unity engine: Transform, an object's place in the hierarchy and in the world.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position = parent position + parent scale * localPosition; scale multiplies down the hierarchy.
    /// Rotation is kept as given and does not turn the children (nothing in the game is rotated).
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Quaternion m_Rotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position, as SetParent(p) does.</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>worldPositionStays keeps world position and scale; otherwise the local values are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            Vector3 pos = position, scale = LossyScale;
            bool was = m_GameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (p != null && p.m_Asset && !m_Asset) World.MarkAsset(m_GameObject);
            if (worldPositionStays)
            {
                m_LocalScale = Divide(scale, ParentScale);
                position = pos;
            }
            World.ActiveChanged(m_GameObject, was);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Multiply(m_Parent.LossyScale, m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : Divide(value - m_Parent.position, m_Parent.LossyScale); }
        }

        public Quaternion rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        private Vector3 ParentScale
        {
            get { return m_Parent == null ? Vector3.one : m_Parent.LossyScale; }
        }

        internal Vector3 LossyScale
        {
            get { return Multiply(ParentScale, m_LocalScale); }
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // A zero scale component leaves that coordinate as it is.
        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? a.x : a.x / b.x, b.y == 0f ? a.y : a.y / b.y, b.z == 0f ? a.z : a.z / b.z);
        }
    }
}
