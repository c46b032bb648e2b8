/*
 * Wraps Unity's Rect for JSON as an object with "x", "y", "width" and "height", and converts
 * implicitly to and from the Unity struct.
 */
using System;
using UnityEngine;
using CoreRect = UnityEngine.Rect;

namespace PelviVio
{
    [Serializable]
    public class JsonRect : IJsonSerializable
    {
        #region constructors

        public JsonRect()
        {
            m_Value = new CoreRect();
        }


        public JsonRect(float left, float top, float width, float height)
        {
            // left and top fill the Rect's x and y, and width and height are stored as given.
            m_Value = new CoreRect(left, top, width, height);
        }


        public JsonRect(CoreRect source)
        {
            // Copies the source, so this wrapper holds its own Rect value.
            m_Value = new CoreRect(source);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreRect m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Position and size are read separately rather than as min and max corners, so a
            // negative width or height passes through unchanged. Missing keys default to 0.
            m_Value.x = obj.Get("x", 0.0f);
            m_Value.y = obj.Get("y", 0.0f);
            m_Value.width = obj.Get("width", 0.0f);
            m_Value.height = obj.Get("height", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"x", m_Value.x},
                       {"y", m_Value.y},
                       {"width", m_Value.width},
                       {"height", m_Value.height}
                   };
        }


        public static implicit operator CoreRect(JsonRect rect)
        {
            return rect.m_Value;
        }


        public static implicit operator JsonRect(CoreRect rect)
        {
            return new JsonRect
                   {
                       m_Value = rect
                   };
        }

        #endregion methods
    } // class JsonRect
}
