using System.Collections.Generic;

/// <summary>
/// Gold and items of the player, a hero, a trader or a quest reward. Gold may go below zero, and the
/// same item may be held more than once.
/// </summary>
public class Inventory {
	int _gold;
	List<Item> _items = new List<Item>();

	public int Gold {
		get {
			return _gold;
		}
	}

	/// <summary>
	/// A copy of the items, so the inventory can change while the copy is read.
	/// </summary>
	public Item[] Items {
		get {
			return _items.ToArray();
		}
	}

	public List<Item> ItemsList {
		get {
			return _items;
		}
	}

	/// <summary>
	/// No gold and no items.
	/// </summary>
	public bool IsEmpty {
		get {
			return _gold == 0 && _items.Count == 0;
		}
	}

	public void AddGold(int gold) {
		_gold += gold;
	}

	public void RemoveGold(int gold) {
		_gold -= gold;
	}

	public void AddItem(Item item) {
		_items.Add(item);
	}

	/// <summary>
	/// Removes one copy of the item.
	/// </summary>
	public void RemoveItem(Item item) {
		_items.Remove(item);
	}

	public bool HasItem(Item item) {
		return _items.Contains(item);
	}

	/// <summary>
	/// An independent inventory with the same gold and the same items.
	/// </summary>
	public Inventory CloneInventory() {
		Inventory inventory = new Inventory();
		inventory._gold = _gold;
		inventory._items.AddRange(_items);
		return inventory;
	}
}
