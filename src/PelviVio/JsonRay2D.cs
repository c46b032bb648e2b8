/*
 * Wraps Unity's Ray2D for JSON as an object whose "origin" and "direction" are JsonVector2
 * objects. Implicit operators convert to and from the Unity struct.
 */
using System;
using UnityEngine;
using CoreRay2D = UnityEngine.Ray2D;

namespace PelviVio
{
    [Serializable]
    public class JsonRay2D : IJsonSerializable
    {
        #region constructors

        public JsonRay2D()
        {
            // The default struct leaves the direction at zero length until a value is read or
            // assigned.
            m_Value = new CoreRay2D();
        }


        public JsonRay2D(Vector2 origin, Vector2 direction)
        {
            // Unity's Ray2D normalizes the direction, both here and when FromJsonObject sets the
            // direction property.
            m_Value = new CoreRay2D(origin, direction);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreRay2D m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            m_Value.origin = obj.Get<JsonVector2>("origin", JsonVector2.Zero);
            // A missing origin becomes (0, 0) and a missing direction becomes (1, 0). Each
            // JsonVector2 is converted to a Vector2 implicitly before it is assigned.
            m_Value.direction = obj.Get<JsonVector2>("direction", JsonVector2.Right);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"origin", (JsonVector2) m_Value.origin},
                       {"direction", (JsonVector2) m_Value.direction}
                   };
        }


        public static implicit operator CoreRay2D(JsonRay2D ray)
        {
            return ray.m_Value;
        }


        public static implicit operator JsonRay2D(CoreRay2D ray)
        {
            return new JsonRay2D
                   {
                       m_Value = ray
                   };
        }

        #endregion methods
    } // class JsonRay2D
}
