/*
 * Wraps a Unity AnimationCurve so it can be written to and read from a JsonObject holding a "keys"
 * array, converting each Keyframe through JsonKeyframe in both directions. Both implicit
 * conversions build a new curve from the source keys, so the wrapper and the converted curve never
 * share one curve object.
 */
using System;
using UnityEngine;

namespace PelviVio
{
    [Serializable]
    public class JsonAnimationCurve : IJsonSerializable
    {
        [SerializeField] private AnimationCurve m_Value;

        /// <summary>
        /// Built through the implicit conversion below, so each default gets its own curve running
        /// from (0,0) to (1,1).
        /// </summary>
        public static readonly JsonAnimationCurve DefaultLinear = AnimationCurve.Linear(0, 0, 1, 1);
        public static readonly JsonAnimationCurve DefaultEase = AnimationCurve.EaseInOut(0, 0, 1, 1);

        public JsonAnimationCurve()
        {
            this.m_Value = new AnimationCurve();
        }
        public JsonAnimationCurve(params Keyframe[] keys)
        {
            this.m_Value = new AnimationCurve(keys);
        }

        public void FromJsonObject(JsonObject obj)
        {
            if(obj == null) { throw new ArgumentNullException("obj"); }
            // Replaces the whole key set rather than merging, and a missing "keys" entry falls
            // back to JsonKeyframe.DefaultArray.
            m_Value.keys = Array.ConvertAll(
                obj.Get("keys", JsonKeyframe.DefaultArray), 
                jk => (Keyframe)jk);
        }

        public JsonObject ToJsonObject()
        {
            // Capacity is the key count, since every key is added.
            JsonArray keys = new JsonArray(m_Value.keys.Length);
            foreach(var k in m_Value.keys) { keys.Add((JsonKeyframe)k); }
            return new JsonObject()
            {
                { "keys", keys },
            };
        }

        public static implicit operator AnimationCurve(JsonAnimationCurve animationCurve) 
        { return new AnimationCurve(animationCurve.m_Value.keys); }

        public static implicit operator JsonAnimationCurve(AnimationCurve animationCurve)
        { return new JsonAnimationCurve { m_Value = new AnimationCurve(animationCurve.keys) }; }

    }
}
