using UnityEngine;

/// <summary>
/// Marker only, with no data. The class name differs from its file name.
/// </summary>
public class NotNegativeAttribute : PropertyAttribute {

}
