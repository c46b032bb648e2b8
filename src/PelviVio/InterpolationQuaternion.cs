/*
 * Holds two rotations, a duration and an easing curve, and returns the rotation for an elapsed
 * time. Evaluate turns elapsed time into a fraction of the duration, shapes it with the curve, and
 * blends the two rotations with Quaternion.Lerp. FromJsonObject and ToJsonObject share four keys
 * and pass the rotations and curve through the JsonQuaternion and JsonAnimationCurve conversions.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class InterpolationQuaternion : IJsonSerializable
    {
        /// <summary>
        /// Both ends default to identity, so a default instance evaluates to no rotation at every
        /// time.
        /// </summary>
        [SerializeField]
        private Quaternion m_ValueA = Quaternion.identity;
        [SerializeField]
        private Quaternion m_ValueB = Quaternion.identity;
        [SerializeField]
        private float m_Time = 1;
        [SerializeField]
        private AnimationCurve m_Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        public InterpolationQuaternion() : this(1, AnimationCurve.EaseInOut(0, 0, 1, 1), Quaternion.identity, Quaternion.identity)
        {
        }

        public InterpolationQuaternion(float time) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), Quaternion.identity, Quaternion.identity)
        {
        }
        
        public InterpolationQuaternion(float time, AnimationCurve curve) : this (time, curve, Quaternion.identity, Quaternion.identity)
        {
        }
        
        public InterpolationQuaternion(float time, Quaternion valueA, Quaternion valueB) : this (time, AnimationCurve.EaseInOut(0, 0, 1, 1), valueA, valueB)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so these arguments replace the field initializers.
        /// </summary>
        public InterpolationQuaternion(float time, AnimationCurve curve, Quaternion valueA, Quaternion valueB)
        {
            m_ValueA = valueA;
            m_ValueB = valueB;
            m_Time = time;
            m_Curve = curve;
        }

        public Quaternion ValueA
        {
            get { return m_ValueA; }
            set { m_ValueA = value; }
        }

        public Quaternion ValueB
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
        /// Evaluates the quaternion of this interpolation at a given time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Quaternion Evaluate(float time)
        {
            // A zero or negative duration would make the division below infinite or NaN, so the
            // start rotation is returned as is.
            if (Time <= 0)
            {
                return m_ValueA;
            }

            // Quaternion.Lerp clamps its factor to 0..1, blends component by component and
            // normalizes the result, so the output stays a unit rotation. Example: Time 0.5 and
            // time 0.25 give a fraction of 0.5, which the default curve maps to 0.5, the midpoint
            // of the blend.
            return Quaternion.Lerp(m_ValueA, m_ValueB, Curve.Evaluate(time / Time));
        }
        
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            // Each missing key falls to the default passed here: identity for both rotations, 1
            // for the duration and the default ease for the curve.
            m_ValueA = obj.Get("value_a", JsonQuaternion.Identity);
            m_ValueB = obj.Get("value_b", JsonQuaternion.Identity);
            m_Time = obj.Get("time", 1f);
            m_Curve = obj.Get("curve", JsonAnimationCurve.DefaultEase);
        }

        /// <summary>
        /// Time is written as a plain number, while the other three values go through their Json
        /// wrapper conversions.
        /// </summary>
        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "value_a", (JsonQuaternion)m_ValueA },
                { "value_b", (JsonQuaternion)m_ValueB },
                { "time", m_Time },
                { "curve", (JsonAnimationCurve)m_Curve },
            };
        }
    }
}
