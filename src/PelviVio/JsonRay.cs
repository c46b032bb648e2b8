/*
 * Wraps Unity's Ray for JSON as an object whose "origin" and "direction" are JsonVector3 objects.
 * Implicit operators convert to and from the Unity struct.
 */
using System;
using UnityEngine;
using CoreRay = UnityEngine.Ray;

namespace PelviVio
{
    [Serializable]
    public class JsonRay : IJsonSerializable
    {
        #region constructors

        public JsonRay()
        {
            // The default struct leaves the direction at zero length until a value is read or
            // assigned.
            m_Value = new CoreRay();
        }


        public JsonRay(Vector3 origin, Vector3 direction)
        {
            // Unity's Ray normalizes the direction, both here and when FromJsonObject sets the
            // direction property.
            m_Value = new CoreRay(origin, direction);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreRay m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            m_Value.origin = obj.Get<JsonVector3>("origin", JsonVector3.Zero);
            // A missing origin becomes (0, 0, 0) and a missing direction becomes (0, 0, 1). Each
            // JsonVector3 is converted to a Vector3 implicitly before it is assigned.
            m_Value.direction = obj.Get<JsonVector3>("direction", JsonVector3.Forward);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"origin", (JsonVector3) m_Value.origin},
                       {"direction", (JsonVector3) m_Value.direction}
                   };
        }


        public static implicit operator CoreRay(JsonRay ray)
        {
            return ray.m_Value;
        }


        public static implicit operator JsonRay(CoreRay ray)
        {
            return new JsonRay
                   {
                       m_Value = ray
                   };
        }

        #endregion methods
    } // class JsonRay
}
