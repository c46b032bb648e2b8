/*
 * Wraps Unity's Keyframe so an animation curve key can be read from and written to JSON as "time",
 * "value", "in_tangent" and "out_tangent". Implicit operators convert to and from the Unity
 * struct.
 */
using System;
using UnityEngine;
using CoreKeyframe = UnityEngine.Keyframe;

namespace PelviVio
{
    [Serializable]
    public class JsonKeyframe : IJsonSerializable
    {
        #region constructors

        public JsonKeyframe()
        {
            m_Value = new CoreKeyframe();
        }


        public JsonKeyframe(CoreKeyframe key)
        {
            m_Value = key;
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreKeyframe m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Only these four members are read, and any other Keyframe member keeps its current
            // value. ToJsonObject writes the same four. Missing entries become 0, so an empty
            // object gives a flat key with time 0 and value 0.
            m_Value.time = obj.Get("time", 0.0f);
            m_Value.value = obj.Get("value", 0.0f);
            m_Value.inTangent = obj.Get("in_tangent", 0.0f);
            m_Value.outTangent = obj.Get("out_tangent", 0.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"time", m_Value.time},
                       {"value", m_Value.value},
                       {"in_tangent", m_Value.inTangent},
                       {"out_tangent", m_Value.outTangent}
                   };
        }


        public static implicit operator CoreKeyframe(JsonKeyframe keyframe)
        {
            // Returns a copy of the struct, so edits to it do not reach this wrapper.
            return keyframe.m_Value;
        }


        public static implicit operator JsonKeyframe(CoreKeyframe keyframe)
        {
            return new JsonKeyframe
                   {
                       m_Value = keyframe
                   };
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Shared zero-length array, usable as an empty fallback wherever a key list is absent.
        /// </summary>
        public static readonly JsonKeyframe[] DefaultArray = new JsonKeyframe[0];

        #endregion properties
    } // class JsonKeyframe
}
