/*
 * Holds two float endpoints, a duration and an easing curve, and returns the value for an elapsed
 * time. The elapsed time is divided by the duration, shaped by the curve, and used to lerp from
 * the first endpoint to the second. The endpoints have no setters, so after construction they
 * change only through FromJsonObject, which reads the same keys that ToJsonObject writes.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationFloat : IJsonSerializable
    {
		[SerializeField]
		private float m_ValueA;
		[SerializeField]
		private float m_ValueB = 1;
        [SerializeField]
        private float m_Time = 1;
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationFloat() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), 0, 1)
        {
        }

        public InterpolationFloat(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), 0, 1)
        {
        }
        
        public InterpolationFloat(float time, AnimationCurve curve) : this (time, curve, 0, 1)
        {
        }
        
        public InterpolationFloat(float time, float valueA, float valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so these arguments replace the field initializers.
        /// </summary>
        public InterpolationFloat(float time, AnimationCurve curve, float valueA, float valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        public float ValueA
        {
            get { return m_ValueA; }
        }

        public float ValueB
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
        public float Evaluate(float time)
        {
            // This guard avoids dividing by a zero or negative duration and returns the start
            // value instead.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Example: ValueA 10, ValueB 20, Time 4 and time 1 give a fraction of 0.25. The
            // default curve maps that to 0.15625, so the result is 11.5625. Mathf.Lerp clamps its
            // factor, so the result never leaves the span between the two endpoints.
            return Mathf.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // The defaults 0, 1 and 1 match the values used by the parameterless constructor.
            m_ValueA = obj.Get("value_a", 0f);
            m_ValueB = obj.Get("value_b", 1f);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", m_ValueA },
                { "value_b", m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
