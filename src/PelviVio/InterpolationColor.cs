/*
 * Holds two colors, a duration and an easing curve, and blends between the colors for a given
 * elapsed time. Evaluate divides the elapsed time by the duration, passes that fraction through
 * the curve, and uses the result as the blend factor from the first color to the second.
 * FromJsonObject and ToJsonObject use the same four keys, so an object written by one can be read
 * back by the other.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationColor : IJsonSerializable
    {
        /// <summary>
        /// Start color, returned by Evaluate when the blend factor is 0 and whenever the duration
        /// is zero or negative.
        /// </summary>
        [SerializeField]
        private Color m_ValueA = Color.white;
        [SerializeField]
        private Color m_ValueB = Color.white;
        [SerializeField]
        private float m_Time = 1;
        /// <summary>
        /// Maps normalized time to a blend factor. The EaseInOut default runs from (0,0) to (1,1)
        /// with flat ends, so the blend starts and finishes slowly.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationColor() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), Color.white, Color.white)
        {
        }

        public InterpolationColor(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), Color.white, Color.white)
        {
        }
        
        public InterpolationColor(float time, AnimationCurve curve) : this (time, curve, Color.white, Color.white)
        {
        }
        
        public InterpolationColor(float time, Color valueA, Color valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so these arguments replace the field initializers
        /// above.
        /// </summary>
        public InterpolationColor(float time, AnimationCurve curve, Color valueA, Color valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        public Color ValueA
        {
            get { return m_ValueA; }
            set { m_ValueA = value; }
        }

        public Color ValueB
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
        /// Evaluates the color of this interpolation at a given time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Color Evaluate(float time)
        {
            // A zero or negative duration would make time / Time infinite or NaN, so the start
            // color is returned instead.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Example: Time 2 and time 1 give a fraction of 0.5, which the default curve maps to
            // 0.5, an even mix of the two colors. Color.Lerp clamps its factor to 0..1, so curve
            // outputs outside that range still give a color between the two ends.
            return Color.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // The second argument to each Get is passed as the default for that key.
            m_ValueA = obj.Get("value_a", JsonColor.White);
            m_ValueB = obj.Get("value_b", JsonColor.White);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", (JsonColor)m_ValueA },
                { "value_b", (JsonColor)m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
