/*
 * Holds two 2D points, a duration and an easing curve, and returns the point for an elapsed time.
 * The elapsed time is divided by the duration, mapped through the curve, and used as the factor
 * for Vector2.Lerp between the two points. The points can only be read from outside, so they are
 * set by a constructor or by FromJsonObject, which reads the keys that ToJsonObject writes.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationVector2 : IJsonSerializable
    {
		/// <summary>
		/// Both ends default to zero, so a default instance evaluates to Vector2.zero at every
		/// time.
		/// </summary>
		[SerializeField]
		private Vector2 m_ValueA = Vector2.zero;
		[SerializeField]
		private Vector2 m_ValueB = Vector2.zero;
        [SerializeField]
        private float m_Time = 1;
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationVector2() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector2.zero, Vector2.zero)
        {
        }

        public InterpolationVector2(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector2.zero, Vector2.zero)
        {
        }
        
        public InterpolationVector2(float time, AnimationCurve curve) : this (time, curve, Vector2.zero, Vector2.zero)
        {
        }
        
        public InterpolationVector2(float time, Vector2 valueA, Vector2 valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so these arguments replace the field initializers.
        /// </summary>
        public InterpolationVector2(float time, AnimationCurve curve, Vector2 valueA, Vector2 valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        /// <summary>
        /// ValueA and ValueB have no setters. To change an endpoint, construct a new instance or
        /// load it with FromJsonObject.
        /// </summary>
        public Vector2 ValueA
        {
            get { return m_ValueA; }
        }

        public Vector2 ValueB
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
        public Vector2 Evaluate(float time)
        {
            // This guard keeps a zero or negative duration out of the division and returns the
            // start point instead.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Example: ValueA (0,0), ValueB (4,2), Time 1 and time 0.5 give a factor of 0.5 under
            // the default curve, so the result is (2,1). Vector2.Lerp clamps the factor to 0..1.
            return Vector2.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // The defaults used here match the parameterless constructor, except for the curve,
            // which comes from JsonAnimationCurve.DefaultEase.
            m_ValueA = obj.Get("value_a", JsonVector2.Zero);
            m_ValueB = obj.Get("value_b", JsonVector2.Zero);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", (JsonVector2)m_ValueA },
                { "value_b", (JsonVector2)m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
