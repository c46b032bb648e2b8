/*
 * Wraps Unity's Vector3 for JSON as an object with "x", "y" and "z". It converts implicitly to and
 * from the Unity struct and provides shared preset instances for common directions.
 */
using System;
using UnityEngine;
using CoreVector3 = UnityEngine.Vector3;

namespace PelviVio
{
    [Serializable]
    public class JsonVector3 : IJsonSerializable
    {
        #region constructors

        public JsonVector3()
        {
            m_Value = new CoreVector3();
        }


        /// <summary>
        /// Unity's two-argument Vector3 constructor sets z to 0.
        /// </summary>
        public JsonVector3(float x, float y)
        {
            m_Value = new CoreVector3(x, y);
        }


        public JsonVector3(float x, float y, float z)
        {
            m_Value = new CoreVector3(x, y, z);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreVector3 m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Missing components default to 0, so an empty object gives (0, 0, 0).
            m_Value.x = obj.Get("x", 0.0f);
            m_Value.y = obj.Get("y", 0.0f);
            m_Value.z = obj.Get("z", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"x", m_Value.x},
                       {"y", m_Value.y},
                       {"z", m_Value.z}
                   };
        }


        public static implicit operator CoreVector3(JsonVector3 vector3)
        {
            // Returns a copy of the struct, so edits to it do not reach this wrapper.
            return vector3.m_Value;
        }


        public static implicit operator JsonVector3(CoreVector3 vector3)
        {
            return new JsonVector3
                   {
                       m_Value = vector3
                   };
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Presets are built through the implicit conversion. JsonRay uses Zero and Forward, (0, 0,
        /// 1), as its defaults when reading.
        /// </summary>
        public static readonly JsonVector3 Zero = CoreVector3.zero;

        public static readonly JsonVector3 Left = CoreVector3.left;

        public static readonly JsonVector3 Right = CoreVector3.right;

        public static readonly JsonVector3 Up = CoreVector3.up;

        public static readonly JsonVector3 Forward = CoreVector3.forward;

        #endregion properties
    } // class JsonVector3
}
