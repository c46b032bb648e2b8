/*
 * Produces a 2D point from an origin according to a mode. Fixed adds a stored offset vector to the
 * origin. RandomRadius picks a point at a distance between the inner and outer radius, measured
 * from zero rather than from the origin. Any other mode returns the origin. One overload draws
 * from UnityEngine.Random and the other from a supplied RetroRandom. JSON stores the offset
 * vector, both radii and the mode as an integer.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class OffsetVector2 : IJsonSerializable
    {
        [SerializeField]
        private Vector2 m_FixedOffset;
        [SerializeField]
        private float m_InnerRadius;
        /// <summary>
        /// With the inner radius of 0, this sets the default random ring to the unit disc.
        /// </summary>
        [SerializeField]
        private float m_OuterRadius = 1;
        [SerializeField]
        private OffsetType m_Type;
        
        /// <summary>
        /// Copies all four settings from other. A null other throws on the first property read.
        /// </summary>
        public OffsetVector2(OffsetVector2 other)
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

        public Vector2 FixedOffset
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
        
        public Vector2 GetOffsetValue(Vector2 origin)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // Picks a distance in the ring and an angle in radians over a full turn, then
                    // converts from polar form. The origin is not used. Example: dist 2 and angle
                    // π/2 give about (0, 2).
                    var dist = UnityEngine.Random.Range(InnerRadius, OuterRadius);
                    var angle = UnityEngine.Random.Range(0f, Mathf.PI * 2);

                    return new Vector2(dist * Mathf.Cos(angle), dist * Mathf.Sin(angle));
                }
                case OffsetType.Fixed:
                {
                    // Example: origin (1,1) with a FixedOffset of (2,-1) gives (3,0).
                    return origin + FixedOffset;
                }
            }
            
            // Reached for any mode other than the two handled above.
            return origin;
        }
        
        public Vector2 GetOffsetValue(Vector2 origin, RetroRandom random)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // The point comes from the supplied generator's PointInCircle with the same
                    // two radii. As in the other overload, the origin is not used.
                    return random.PointInCircle(InnerRadius, OuterRadius);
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
            
            FixedOffset = obj.Get("fixed_offset", JsonVector2.Zero);
            InnerRadius = obj.Get("inner_radius", 0f);
            OuterRadius = obj.Get("outer_radius", 1f);
            // The mode is read as an integer and cast. Values with no matching member fall through
            // to returning the origin.
            Type = (OffsetType)obj.Get("offset_type", 0);
		}

		public JsonObject ToJsonObject()
		{
            // FixedOffset is written through the JsonVector2 conversion, and the mode is written
            // as its integer value.
            return new JsonObject()
            {
                { "fixed_offset",  (JsonVector2)FixedOffset},
                { "inner_radius", InnerRadius },
                { "outer_radius", OuterRadius },
                { "offset_type", (int)Type },
            };
		}
    }
}
