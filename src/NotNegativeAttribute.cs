using UnityEngine;

/// <summary>
/// Marker only, with no data.
/// </summary>
public class NotNegativeAttribute : PropertyAttribute {

}
