/*
 * Wraps Unity's GradientAlphaKey so it can be read from and written to JSON as an object with
 * "alpha" and "time". It also converts implicitly to and from the Unity struct.
 */
using System;
using UnityEngine;
using CoreGradientAlphaKey = UnityEngine.GradientAlphaKey;

namespace PelviVio
{
    [Serializable]
    public class JsonGradientAlphaKey : IJsonSerializable
    {
        #region constructors

        public JsonGradientAlphaKey()
        {
            // The default struct has alpha 0 and time 0.
            m_Value = new CoreGradientAlphaKey();
        }


        public JsonGradientAlphaKey(float alpha, float time)
        {
            m_Value = new CoreGradientAlphaKey(alpha, time);
        }


        public JsonGradientAlphaKey(CoreGradientAlphaKey gradientAlphaKey)
        {
            m_Value = gradientAlphaKey;
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreGradientAlphaKey m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Assigning into m_Value's members compiles only because m_Value is a field of struct
            // type, not a property. Missing keys default to 0, so an absent alpha makes the key
            // fully transparent.
            m_Value.alpha = obj.Get("alpha", 0.0f);
            m_Value.time = obj.Get("time", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"alpha", m_Value.alpha},
                       {"time", m_Value.time}
                   };
        }


        public static implicit operator CoreGradientAlphaKey(JsonGradientAlphaKey gradientAlphaKey)
        {
            // Returns a copy of the struct, so edits to it do not reach this wrapper.
            return gradientAlphaKey.m_Value;
        }


        public static implicit operator JsonGradientAlphaKey(CoreGradientAlphaKey gradientAlphaKey)
        {
            return new JsonGradientAlphaKey(gradientAlphaKey);
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Zero-length fallback that JsonGradient uses when "alpha_keys" is missing.
        /// </summary>
        public static readonly JsonGradientAlphaKey[] DefaultArray = new JsonGradientAlphaKey[0];

        #endregion properties
    } // class JsonGradientAlphaKey
}
