/*
 * Produces a 3D point from an origin according to a mode. Fixed adds a stored offset vector to the
 * origin. RandomRadius returns a point at a distance between the inner and outer radius, measured
 * from zero in a random direction. Any other mode returns the origin. The overloads differ in
 * their random source, UnityEngine.Random or a supplied RetroRandom. The settings are saved to
 * JSON with the mode as an integer.
 */
using System;
using UnityEngine;
using PelviVio;

namespace PelviVio
{
    [Serializable]
    public class OffsetVector3 : IJsonSerializable
    {
        [SerializeField]
        private Vector3 m_FixedOffset;
        [SerializeField]
        private float m_InnerRadius;
        /// <summary>
        /// With the inner radius of 0, the default random distance lies between 0 and 1.
        /// </summary>
        [SerializeField]
        private float m_OuterRadius = 1;
        [SerializeField]
        private OffsetType m_Type;
        
        /// <summary>
        /// Copies all four settings from other. A null other throws on the first property read.
        /// </summary>
        public OffsetVector3(OffsetVector3 other)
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

        public Vector3 FixedOffset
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
        
        public Vector3 GetOffsetValue(Vector3 origin)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // The distance is drawn between the two radii. UnityEngine.Random.rotation
                    // supplies a random orientation, which turns Vector3.forward into a random
                    // direction.
                    var dist = UnityEngine.Random.Range(InnerRadius, OuterRadius);
                    var rot = UnityEngine.Random.rotation;

                    // Rotates a unit vector, so the result length is dist. The origin is not
                    // added.
                    return rot * Vector3.forward * dist;
                }
                case OffsetType.Fixed:
                {
                    // Example: origin (1,2,3) with a FixedOffset of (0,0,5) gives (1,2,8).
                    return origin + FixedOffset;
                }
            }
            
            // Reached for any mode that is neither RandomRadius nor Fixed.
            return origin;
        }
        
        public Vector3 GetOffsetValue(Vector3 origin, RetroRandom random)
        {
            switch (Type)
            {
                case OffsetType.RandomRadius:
                {
                    // The point comes from the supplied generator's PointInSphere with the same
                    // two radii, so repeated runs follow that generator's sequence rather than
                    // UnityEngine.Random. The origin is not used.
                    return random.PointInSphere(InnerRadius, OuterRadius);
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
            
            FixedOffset = obj.Get("fixed_offset", JsonVector3.Zero);
            InnerRadius = obj.Get("inner_radius", 0f);
            OuterRadius = obj.Get("outer_radius", 1f);
            // The integer is cast to the mode. A value with no named member falls through to
            // returning the origin.
            Type = (OffsetType)obj.Get("offset_type", 0);
		}

		public JsonObject ToJsonObject()
		{
            // The offset goes through JsonVector3 and the mode is written as an integer, matching
            // what FromJsonObject reads back.
            return new JsonObject()
            {
                { "fixed_offset",  (JsonVector3)FixedOffset},
                { "inner_radius", InnerRadius },
                { "outer_radius", OuterRadius },
                { "offset_type", (int)Type },
            };
		}
    }
}
