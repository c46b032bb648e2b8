/*
 * Wraps Unity's Vector4 for JSON as an object with "x", "y", "z" and "w", and converts implicitly
 * to and from the Unity struct. Constructors taking fewer components fill the rest with 0.
 */
using System;
using UnityEngine;
using CoreVector4 = UnityEngine.Vector4;

namespace PelviVio
{
    [Serializable]
    public class JsonVector4 : IJsonSerializable
    {
        #region constructors

        public JsonVector4()
        {
            m_Value = new CoreVector4();
        }


        public JsonVector4(float x, float y)
        {
            // Unity's two-argument Vector4 constructor sets the omitted z and w to 0.
            m_Value = new CoreVector4(x, y);
        }


        public JsonVector4(float x, float y, float z)
        {
            // The three-argument Vector4 constructor sets w to 0.
            m_Value = new CoreVector4(x, y, z);
        }


        public JsonVector4(float x, float y, float z, float w)
        {
            m_Value = new CoreVector4(x, y, z, w);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreVector4 m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Missing components default to 0, so an empty object gives (0, 0, 0, 0), the same
            // value as Zero.
            m_Value.x = obj.Get("x", 0.0f);
            m_Value.y = obj.Get("y", 0.0f);
            m_Value.z = obj.Get("z", 0.0f);
            m_Value.w = obj.Get("w", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"x", m_Value.x},
                       {"y", m_Value.y},
                       {"z", m_Value.z},
                       {"w", m_Value.w}
                   };
        }


        public static implicit operator CoreVector4(JsonVector4 vector4)
        {
            // Returns a copy of the struct, so edits to it do not reach this wrapper.
            return vector4.m_Value;
        }


        public static implicit operator JsonVector4(CoreVector4 vector4)
        {
            return new JsonVector4
                   {
                       m_Value = vector4
                   };
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Built through the implicit conversion from Vector4.zero.
        /// </summary>
        public static readonly JsonVector4 Zero = CoreVector4.zero;
        #endregion properties
    } // class JsonVector4
}
