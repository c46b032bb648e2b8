using System;
using UnityEngine;

namespace PelviVio
{
    /// <summary>
    /// A random generator of its own, apart from UnityEngine.Random: generators made with the same
    /// seed give the same results in the same order.
    /// </summary>
    public class RetroRandom
    {
        private System.Random m_Random;

        public RetroRandom(int seed)
        {
            m_Random = new System.Random(seed);
        }

        /// <summary>
        /// A value from min up to max.
        /// </summary>
        public float Range(float min, float max)
        {
            return min + (float)m_Random.NextDouble() * (max - min);
        }

        /// <summary>
        /// A point at a distance between inner and outer from (0,0), in a random direction.
        /// </summary>
        public Vector2 PointInCircle(float inner, float outer)
        {
            float distance = Range(inner, outer);
            float angle = Range(0f, Mathf.PI * 2);

            return new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle));
        }

        /// <summary>
        /// A point at a distance between inner and outer from (0,0,0), in a direction spread evenly
        /// over the sphere.
        /// </summary>
        public Vector3 PointInSphere(float inner, float outer)
        {
            float distance = Range(inner, outer);
            float z = Range(-1f, 1f);
            float angle = Range(0f, Mathf.PI * 2);
            float ring = Mathf.Sqrt(1 - z * z);

            return new Vector3(ring * Mathf.Cos(angle), ring * Mathf.Sin(angle), z) * distance;
        }
    }
}
