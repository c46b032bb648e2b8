/// <summary>
/// Inspector attribute with no fields or constructor arguments, so it carries nothing beyond its
/// presence.
/// </summary>
public class EnumMaskAttribute : UnityEngine.PropertyAttribute {

}
