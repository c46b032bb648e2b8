// Stand-in for the Unity engine: rays in 3D and 2D; the direction is kept normalised.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = Normalize(direction);
        }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = Normalize(value); }

        // A vector too short to have a direction becomes zero.
        internal static Vector3 Normalize(Vector3 v)
        {
            float len = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return len > 1e-5f ? v * (1f / len) : Vector3.zero;
        }

        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    public struct Ray2D
    {
        private Vector2 m_Origin;
        private Vector2 m_Direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            m_Origin = origin;
            m_Direction = Ray.Normalize(direction);
        }

        public Vector2 origin { get => m_Origin; set => m_Origin = value; }
        public Vector2 direction { get => m_Direction; set => m_Direction = Ray.Normalize(value); }

        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }
}
