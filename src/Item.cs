/*
 * Defines an item asset with a value and an icon. CreateItem clones a random base item and keeps
 * attaching random prefixes or suffixes, each adding its value, until the item's value reaches the
 * target. The name grows to match the modifiers it has gained.
 */
using UnityEngine;

public class Item : ScriptableObject {
    [SerializeField]
    int _value;

    [SerializeField]
    Sprite _iconSprite;

    public static Item CreateItem(int targetValue) {
        Debug.Log("Target value : " + targetValue);
        Item item = Instantiate(RandomUtils.Choose(ResourceManager.Items)) as Item;
        // Unity appends "(Clone)" to the names of instantiated objects, so it is stripped here
        // before modifiers extend the name.
        item.name = item.name.Replace("(Clone)", string.Empty);

        // A target at or below the base value returns the plain clone. The loop only moves forward
        // through modifiers adding value.
        while (item.Value < targetValue) {

            Debug.Log(item.name);
            // Do the combo moves
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f) {
                ItemModifier suffix = RandomUtils.Choose(ResourceManager.Suffixes);
                item.Value += suffix.Value;
                // Once the name has a connector, later suffixes chain. Earlier " and " becomes a
                // comma and the new suffix is added with " and ". Example: "Sword of Fire" becomes
                // "Sword of Fire and Ice", then "Sword of Fire, Ice and Doom".
                if (item.name.Contains(" of ")
                    || item.name.Contains(" from ")
                    || item.name.Contains(" v.d ")
                    || item.name.Contains(" le ")
                    ) {
                    item.name = item.name.Replace(" and ", ", ");
                    item.name += " and " + suffix.name;
                }
                else {
                    // The first suffix gets a connector chosen at random from the same four that
                    // the check above looks for.
                    item.name += RandomUtils.Choose(new string[] { " of ", " from ", " v.d ", " le " }) + suffix.name;
                }
            }
            else {
                ItemModifier prefix = RandomUtils.Choose(ResourceManager.Prefixes);
                item.Value += prefix.Value;
                // Prefixes stack at the front, so the newest one reads first.
                item.name = prefix.name + " " + item.name;
            }
        }
        return item;
    }

    public string UiName {
        get {
            return name;
        }
    }

    public int Value {
        get {
            return _value;
        }
        set {
            _value = value;
        }
    }

    public Sprite IconSprite {
        get {
            return _iconSprite;
        }
    }
}
