/*
 * Trader starting with 400 gold and a stock of generated items whose strength rises with the
 * square root of the time waited. Each item's price is its value times a random factor from the
 * 0.7 to 1.3 range, drawn once per item and then remembered.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Trader {
    Inventory _inventory;
    RangeFloat _priceModifier = new RangeFloat(0.7f, 1.3f);

    Dictionary<Item, int> _prices = new Dictionary<Item, int>();

    public Trader(int stockCount = 5) {
        _inventory = new Inventory();
        _inventory.AddGold(400);

        for (int i = 0; i < stockCount; i++) {
            // E.g. a TimeWaited of 25 gives Item.CreateItem(100).
            _inventory.AddItem(Item.CreateItem((int)(20 * Mathf.Sqrt(GameManager.Instance.TimeWaited))));
        }
    }

    public Inventory Inventory {
        get {
            return _inventory;
        }
    }

    public int GetPrice(Item item) {
        int price;
        // Caching keeps repeat quotes stable, e.g. an item worth 100 drawn at factor 1.1 always
        // costs 110.
        if (!_prices.TryGetValue(item, out price)) {
            price = Mathf.RoundToInt(item.Value * _priceModifier.ChooseRandom());
            _prices.Add(item, price);
        }

        return price;
    }

    public void CompleteTrade() {
        AudioManager.Instance.PlayRandomSound(AudioManager.Instance.cashSounds);
        // Closing a trade puts the game back in the waiting state.
        GameManager.State = GameState.Waiting;
    }
}
