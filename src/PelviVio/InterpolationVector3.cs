/*
 * Holds two 3D points, a duration and an easing curve, and returns the point for an elapsed time.
 * Evaluate converts elapsed time to a fraction of the duration, shapes it with the curve, and
 * blends the endpoints with Vector3.Lerp. All four values have public setters. FromJsonObject and
 * ToJsonObject exchange them under the same four keys.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationVector3 : IJsonSerializable
    {
        /// <summary>
        /// Both ends default to zero, so nothing moves until the endpoints are given distinct
        /// values.
        /// </summary>
        [SerializeField]
        private Vector3 m_ValueA = Vector3.zero;
        [SerializeField]
        private Vector3 m_ValueB = Vector3.zero;
        [SerializeField]
        private float m_Time = 1;
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationVector3() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector3.zero, Vector3.zero)
        {
        }

        public InterpolationVector3(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector3.zero, Vector3.zero)
        {
        }
        
        public InterpolationVector3(float time, AnimationCurve curve) : this (time, curve, Vector3.zero, Vector3.zero)
        {
        }
        
        public InterpolationVector3(float time, Vector3 valueA, Vector3 valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so these arguments replace the field initializers.
        /// </summary>
        public InterpolationVector3(float time, AnimationCurve curve, Vector3 valueA, Vector3 valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        /// <summary>
        /// Unlike the Vector2 and Vector4 variants, both endpoints can be reassigned after
        /// construction.
        /// </summary>
        public Vector3 ValueA
        {
            get { return m_ValueA; }
            set { m_ValueA = value; }
        }

        public Vector3 ValueB
        {
            get { return m_ValueB; }
            set { m_ValueB = value; }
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
        public Vector3 Evaluate(float time)
        {
            // A zero or negative duration skips the division and yields the start point.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Example: ValueA (0,0,0), ValueB (0,10,0), Time 4 and time 1 give a fraction of 0.25.
            // The default curve maps that to 0.15625, so the result is (0,1.5625,0). Vector3.Lerp
            // clamps its factor to 0..1.
            return Vector3.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // The Get defaults here give zero endpoints, a duration of 1 and the default ease
            // curve.
            m_ValueA = obj.Get("value_a", JsonVector3.Zero);
            m_ValueB = obj.Get("value_b", JsonVector3.Zero);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", (JsonVector3)m_ValueA },
                { "value_b", (JsonVector3)m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
