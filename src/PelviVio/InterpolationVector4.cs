/*
 * Holds two four-component vectors, a duration and an easing curve, and returns the vector for an
 * elapsed time. The elapsed time is divided by the duration, passed through the curve, and used to
 * lerp each component from the first vector to the second. The endpoints are read-only from
 * outside. They are set by a constructor or by FromJsonObject, which reads the same keys that
 * ToJsonObject writes.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationVector4 : IJsonSerializable
    {
		/// <summary>
		/// Both ends default to zero, so a default instance evaluates to Vector4.zero.
		/// </summary>
		[SerializeField]
		private Vector4 m_ValueA = Vector4.zero;
		[SerializeField]
		private Vector4 m_ValueB = Vector4.zero;
        [SerializeField]
        private float m_Time = 1;
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationVector4() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector4.zero, Vector4.zero)
        {
        }

        public InterpolationVector4(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector4.zero, Vector4.zero)
        {
        }
        
        public InterpolationVector4(float time, AnimationCurve curve) : this (time, curve, Vector4.zero, Vector4.zero)
        {
        }
        
        public InterpolationVector4(float time, Vector4 valueA, Vector4 valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        public InterpolationVector4(float time, AnimationCurve curve, Vector4 valueA, Vector4 valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        /// <summary>
        /// No setters are declared for either endpoint, so replacing one means constructing a new
        /// instance or reloading from JSON.
        /// </summary>
        public Vector4 ValueA
        {
            get { return m_ValueA; }
        }

        public Vector4 ValueB
        {
            get { return m_ValueB; }
        }

        public float Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public AnimationCurve Curve
        {
            get { return m_Curve; }
            set { m_Curve = value; }
        }

        /// <summary>
        /// Evaluates the value of this interpolation at a given time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Vector4 Evaluate(float time)
        {
            // This guard keeps a zero or negative duration out of the division and returns the
            // start vector.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Example: ValueA (0,0,0,0), ValueB (2,4,6,8), Time 2 and time 1 give a factor of 0.5,
            // so the result is (1,2,3,4). Vector4.Lerp clamps the factor to 0..1.
            return Vector4.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // Missing endpoints load as zero vectors, the duration as 1 and the curve as the
            // default ease.
            m_ValueA = obj.Get("value_a", JsonVector4.Zero);
            m_ValueB = obj.Get("value_b", JsonVector4.Zero);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        /// <summary>
        /// Each vector is wrapped through JsonVector4 before storing, and time is stored as a plain
        /// number.
        /// </summary>
        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", (JsonVector4)m_ValueA },
                { "value_b", (JsonVector4)m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
