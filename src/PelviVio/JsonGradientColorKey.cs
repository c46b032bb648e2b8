/*
 * Wraps Unity's GradientColorKey for JSON as an object with "color" and "time", where the color
 * goes through the JsonColor wrapper. Implicit operators convert to and from the Unity struct.
 */
using System;
using UnityEngine;
using CoreColor = UnityEngine.Color;
using CoreGradientColorKey = UnityEngine.GradientColorKey;

namespace PelviVio
{
    [Serializable]
    public class JsonGradientColorKey : IJsonSerializable
    {
        #region constructors

        public JsonGradientColorKey()
        {
            m_Value = new CoreGradientColorKey();
        }


        public JsonGradientColorKey(CoreColor color, float time)
        {
            m_Value = new CoreGradientColorKey(color, time);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreGradientColorKey m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The color is read as a JsonColor and assigned to the key, which relies on a
            // conversion from JsonColor to Color. A missing color becomes white and a missing time
            // becomes 0.
            m_Value.color = obj.Get<JsonColor>("color", _DefaultColor);
            m_Value.time = obj.Get("time", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            // Casting to JsonColor makes the color serialize as its own JSON value.
            return new JsonObject
                   {
                       {"color", (JsonColor) m_Value.color},
                       {"time", m_Value.time}
                   };
        }


        public static implicit operator CoreGradientColorKey(JsonGradientColorKey gradientColorKey)
        {
            return gradientColorKey.m_Value;
        }


        public static implicit operator JsonGradientColorKey(CoreGradientColorKey gradientColorKey)
        {
            // Uses the parameterless constructor, then replaces its default key with the given
            // one.
            return new JsonGradientColorKey
                   {
                       m_Value = gradientColorKey
                   };
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Built once from Color.white and passed as the fallback on every read.
        /// </summary>
        private static readonly JsonColor
            _DefaultColor = CoreColor.white;

        /// <summary>
        /// Zero-length fallback that JsonGradient uses when "color_keys" is missing.
        /// </summary>
        public static readonly JsonGradientColorKey[] DefaultArray = new JsonGradientColorKey[0];

        #endregion properties
    } // class JsonGradientColorKey
}
