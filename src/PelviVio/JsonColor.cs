/*
 * Wraps a Unity Color so it can be stored as a JsonObject with float "r", "g", "b" and "a"
 * entries, and converts implicitly to and from Color; because Color is a struct, both conversions
 * copy the value.
 */
using System;
using UnityEngine;

namespace PelviVio
{
    [Serializable]
    public class JsonColor : IJsonSerializable
    {
        [SerializeField] private Color m_Value;

        public static JsonColor White = new JsonColor { m_Value = Color.white };
        public static JsonColor Black = new JsonColor { m_Value = Color.black };
        
        public JsonColor()
        {
            // A default Color is all zeros, so a fresh instance is transparent black.
            this.m_Value = new Color();
        }
        public JsonColor(float r, float g, float b)
        {
            // Unity's three-argument Color sets alpha to 1, giving an opaque color.
            this.m_Value = new Color(r, g, b);
        }
        public JsonColor(float r, float g, float b, float a)
        {
            this.m_Value = new Color(r, g, b, a);
        }

        public void FromJsonObject(JsonObject obj)
        {
            if(obj == null) { throw new ArgumentNullException("obj"); }
            // Each absent channel reads as 0, so an object without "a" loads as fully transparent.
            m_Value.r = obj.Get("r", 0f);
            m_Value.g = obj.Get("g", 0f);
            m_Value.b = obj.Get("b", 0f);
            m_Value.a = obj.Get("a", 0f);
        }

        public JsonObject ToJsonObject()
        {
            return new JsonObject()
            {
                { "r", m_Value.r },
                { "g", m_Value.g },
                { "b", m_Value.b },
                { "a", m_Value.a },
            };
        }

        public static implicit operator Color(JsonColor color) { return color.m_Value; }

        public static implicit operator JsonColor(Color color) { return new JsonColor { m_Value = color }; }
    }
}
