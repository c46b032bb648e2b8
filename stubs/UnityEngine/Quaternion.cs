// Stand-in for the Unity engine: a rotation quaternion, with the members src/ calls.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Componentwise lerp with t clamped to [0, 1], then normalised (not a slerp).
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return len > 0f ? new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len) : identity;
        }

        // Rotates v by this (unit) quaternion: v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z).
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float cx = q.y * v.z - q.z * v.y;
            float cy = q.z * v.x - q.x * v.z;
            float cz = q.x * v.y - q.y * v.x;
            float ccx = q.y * cz - q.z * cy;
            float ccy = q.z * cx - q.x * cz;
            float ccz = q.x * cy - q.y * cx;
            return new Vector3(
                v.x + 2f * (q.w * cx + ccx),
                v.y + 2f * (q.w * cy + ccy),
                v.z + 2f * (q.w * cz + ccz));
        }

        public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
    }
}
