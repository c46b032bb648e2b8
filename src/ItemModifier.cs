/*
 * Defines a name and value asset that Item.CreateItem attaches to items as a prefix or suffix,
 * adding its value.
 */
using UnityEngine;

public class ItemModifier : ScriptableObject {
    [SerializeField]
    int _value;

    public int Value {
        get {
            return _value;
        }
    }
}
