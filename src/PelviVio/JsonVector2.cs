/*
 * Wraps Unity's Vector2 for JSON as an object with "x" and "y". It converts implicitly to and from
 * the Unity struct and provides shared preset instances.
 */
using System;
using UnityEngine;
using CoreVector2 = UnityEngine.Vector2;

namespace PelviVio
{
    [Serializable]
    public class JsonVector2 : IJsonSerializable
    {
        #region constructors

        public JsonVector2()
        {
            m_Value = new CoreVector2();
        }


        public JsonVector2(float x, float y)
        {
            m_Value = new CoreVector2(x, y);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreVector2 m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Missing components default to 0, so an empty object gives (0, 0).
            m_Value.x = obj.Get("x", 0.0f);
            m_Value.y = obj.Get("y", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"x", m_Value.x},
                       {"y", m_Value.y}
                   };
        }


        public static implicit operator CoreVector2(JsonVector2 vector2)
        {
            // Returns a copy of the struct, so edits to it do not reach this wrapper.
            return vector2.m_Value;
        }


        public static implicit operator JsonVector2(CoreVector2 vector2)
        {
            return new JsonVector2
                   {
                       m_Value = vector2
                   };
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Presets are built through the implicit conversion. JsonRay2D uses Zero and Right as its
        /// defaults when reading.
        /// </summary>
        public static readonly JsonVector2 Zero = CoreVector2.zero;

        public static readonly JsonVector2 Up = CoreVector2.up;

        public static readonly JsonVector2 Right = CoreVector2.right;

        #endregion properties
    } // class JsonVector2
}
