namespace PelviVio
{
    /// <summary>
    /// How OffsetFloat, OffsetVector2 and OffsetVector3 treat an origin. It is stored as its int
    /// value, and 0 (None) is read when the value is missing.
    /// </summary>
    public enum OffsetType
    {
        /// <summary>Returns the origin unchanged.</summary>
        None,
        /// <summary>A random value between the inner and outer radius; the origin is ignored.</summary>
        RandomRadius,
        /// <summary>The origin shifted by the fixed offset.</summary>
        Fixed
    }
}
