/*
 * Produces a float from an origin according to a mode. Fixed adds a stored offset to the origin,
 * RandomRadius picks a value between the inner and outer radius without using the origin, and any
 * other mode returns the origin unchanged. The two GetOffsetValue overloads differ only in their
 * random source: UnityEngine.Random, or a supplied RetroRandom. The settings round-trip through
 * JSON, with the mode stored as an integer.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class OffsetFloat : IJsonSerializable
    {
        [SerializeField]
        private float m_FixedOffset;
        [SerializeField]
        private float m_InnerRadius;
        /// <summary>
        /// Together with the inner radius of 0, this sets the default random span to 0..1.
        /// </summary>
        [SerializeField]
        private float m_OuterRadius = 1;
        [SerializeField]
        private OffsetType m_Type;
        
        /// <summary>
        /// Copies all four settings from other. If other is null, the first property read throws a
        /// NullReferenceException.
        /// </summary>
        public OffsetFloat(OffsetFloat other)
        {
            this.m_FixedOffset = other.FixedOffset;
            this.m_InnerRadius = other.InnerRadius;
            this.m_OuterRadius = other.OuterRadius;
            this.m_Type = other.Type;
        }
        
        public OffsetType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float FixedOffset
        {
            get { return m_FixedOffset; }
            set { m_FixedOffset = value; }
        }
        
        public float InnerRadius
        {
            get { return m_InnerRadius; }
            set { m_InnerRadius = value; }
        }
        
        public float OuterRadius
        {
            get { return m_OuterRadius; }
            set { m_OuterRadius = value; }
        }
        
        public float GetOffsetValue(float origin)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // Example: inner 0.5 and outer 2 give a value between 0.5 and 2, whatever the
                    // origin is.
                    return UnityEngine.Random.Range(InnerRadius, OuterRadius);
                }
                case OffsetType.Fixed:
                {
                    // Example: origin 3 with a FixedOffset of 1.5 gives 4.5.
                    return origin + FixedOffset;
                }
            }
            
            // Reached for any mode that is neither RandomRadius nor Fixed.
            return origin;
        }
        
        public float GetOffsetValue(float origin, RetroRandom random)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // The same choice as the other overload, but drawn from the given generator
                    // instead of UnityEngine.Random.
                    return random.Range(InnerRadius, OuterRadius);
                }
                case OffsetType.Fixed:
                {
                    return origin + FixedOffset;
                }
            }
            
            return origin;
        }

		public void FromJsonObject(JsonObject obj)
		{
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
            
            FixedOffset = obj.Get("fixed_offset", 0f);
            InnerRadius = obj.Get("inner_radius", 0f);
            OuterRadius = obj.Get("outer_radius", 1f);
            // The mode is read as an integer and cast. An integer with no matching member still
            // casts, and then falls through to returning the origin.
            Type = (OffsetType)obj.Get("offset_type", 0);
		}

		public JsonObject ToJsonObject()
		{
            return new JsonObject()
            {
                { "fixed_offset",  FixedOffset},
                { "inner_radius", InnerRadius },
                { "outer_radius", OuterRadius },
                { "offset_type", (int)Type },
            };
		}
    }
}
