/*
 * Singleton holding inspector-assigned asset lists: zones, enemies, items, hero names, drop
 * flavour texts, person colours and item prefix and suffix modifiers. The static properties read
 * them through Instance, so they work only once the singleton exists. They return the arrays
 * themselves, so changing an element changes it for every reader; ZoneManager copies the zone
 * array before removing entries.
 */
using UnityEngine;

public class ResourceManager : SingletonBehaviour<ResourceManager> {

    [SerializeField] private Zone[] _zones;
	[SerializeField] private Enemy[] _enemies;
	[SerializeField] private Item[] _items;
	[SerializeField] private HeroNames _heroNames;
	[SerializeField] private string[] _dropFlavorEvents;
	[SerializeField] private Color[] _personColours;
    [SerializeField] private ItemModifier[] _prefixes;
    [SerializeField] private ItemModifier[] _suffixes;

    static public Enemy[] Enemies {
        get {
            return Instance._enemies;
        }
    }

    static public Item[] Items {
        get {
            return Instance._items;
        }
    }

    static public Zone[] Zones {
        get {
            return Instance._zones;
        }
    }

    static public HeroNames HeroNames {
        get {
            return Instance._heroNames;
        }
    }

    static public string[] DropFlavorEvents {
		get {
			return Instance._dropFlavorEvents;
		}
	}

    static public Color[] PersonColours {
        get {
            return Instance._personColours;
        }
    }

    static public ItemModifier[] Prefixes {
        get {
            return Instance._prefixes;
        }
    }

    static public ItemModifier[] Suffixes {
        get {
            return Instance._suffixes;
        }
    }

    /// <summary>
    /// Unlike the arrays above, these two are public instance fields and have no static accessors.
    /// </summary>
    public GameObject universalManPrefab;

    public Sprite traderSprite;
}
