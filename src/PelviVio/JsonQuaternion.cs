/*
 * Wraps Unity's Quaternion for JSON as an object with "x", "y", "z" and "w", and converts
 * implicitly to and from the Unity struct. Components are stored exactly as given and are never
 * normalized.
 */
using System;
using UnityEngine;
using CoreQuaternion = UnityEngine.Quaternion;

namespace PelviVio
{
    [Serializable]
    public class JsonQuaternion : IJsonSerializable
    {
        #region constructors

        public JsonQuaternion()
        {
            // new Quaternion() is all zeros, not the identity rotation.
            m_Value = new CoreQuaternion();
        }


        public JsonQuaternion(float x, float y, float z, float w)
        {
            m_Value = new CoreQuaternion(x, y, z, w);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreQuaternion m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            m_Value.x = obj.Get("x", 0.0f);
            m_Value.y = obj.Get("y", 0.0f);
            m_Value.z = obj.Get("z", 0.0f);
            // Missing keys default to 0, including w, so an empty object yields (0, 0, 0, 0)
            // rather than identity. Identity holds (0, 0, 0, 1).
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


        public static implicit operator CoreQuaternion(JsonQuaternion quaternion)
        {
            return quaternion.m_Value;
        }


        public static implicit operator JsonQuaternion(CoreQuaternion quaternion)
        {
            return new JsonQuaternion
                   {
                       m_Value = quaternion
                   };
        }

        #endregion methods


        #region properties

        private static bool _Identity;

        /// <summary>
        /// Created through the implicit conversion from Quaternion.identity.
        /// </summary>
        public static readonly JsonQuaternion Identity = CoreQuaternion.identity;
        #endregion properties
    } // class JsonQuaternion
}
