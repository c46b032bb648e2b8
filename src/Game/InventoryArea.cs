/*
 * Keeps the item widgets of one inventory inside a grid container and passes gold and item changes
 * through to the Inventory it was given. InitializeInventory builds one widget per entry in the
 * inventory's Items array, destroying any earlier set first. It also links the area to the
 * InventoryTransfer that moves items between its two areas. The widget lists are then kept in step
 * by InventoryItem calling RemoveItemElement and AddItemElement when an item moves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace Game
{
  [RequireComponent(typeof (GridContainer))]
  public class InventoryArea : MonoBehaviour
  {
    [SerializeField]
    private InventoryItem m_ItemPrefab;

    private List<InventoryItem> _elements;
    private GridContainer _container;
    private Inventory _inventory;
    private InventoryTransfer _transfer;

    public GridContainer Grid
    {
      get { return _container; }
    }

    public InventoryTransfer Transfer
    {
      get { return _transfer; }
    }

    public int InventoryCount
    {
      get {return Inventory.ItemsList.Count;}
    }
    public Inventory Inventory{
      get{return _inventory;}
    }
    void Awake()
    {
      _container = GetComponent<GridContainer>();
    }

    public void InitializeInventory(InventoryTransfer transfer, Inventory inventory, Func<Inventory, Item, bool> validator = null)
    {
      if (_elements != null)
      {
        for (int i = 0; i < _elements.Count; i++)
        {
          var e = _elements[i];
          Destroy(e.gameObject);
        }
        _elements.Clear();
      }
      else
      {
        // Created on the first call only, sized to that inventory's item count; later calls reuse
        // the cleared list.
        _elements = new List<InventoryItem>(inventory.Items.Length);
      }

      _inventory = inventory;
      _transfer = transfer;
      for (int i = 0; i < Inventory.Items.Length; i++)
      {
        // Each widget places itself into this area's grid during its own Initialize, so no
        // parenting happens here.
        var element = ((GameObject)Instantiate(m_ItemPrefab.gameObject)).GetComponent<InventoryItem>();
        element.Initialize(this, inventory.Items[i], validator);
        _elements.Add(element);
      }
    }

    #region

        //issue with having two separate scripts (inventory and areas) is that the item gets
        // removed/added in mulitple places

    public bool Contains(Item item){
      return Inventory.HasItem(item);
    }
    
    public void AddGold(int gold){
      Inventory.AddGold(gold);
    }

    public void RemoveGold(int gold){
      Inventory.RemoveGold(gold);
    }

    public void AddItem(Item item){
      Inventory.AddItem(item);
    }

    public void RemoveItem(Item item){
      Inventory.RemoveItem(item);
    }

    public bool ContainsGold(int amount){
      return Inventory.Gold >= amount;
    }

    #endregion

    public InventoryItem GetInventoryItem(Item item)
    {
      // First throws if no widget holds this item, so callers must only ask for items shown in
      // this area.
      return _elements.First(i => i.Item == item);
    }

    public void RemoveItemElement(InventoryItem inventoryItem)
    {
      if(!_elements.Remove(inventoryItem))
      {
        Debug.LogWarning("attempted to remove item that doesn't exist in inventory area");
      }
    }

    public void AddItemElement(InventoryItem inventoryItem)
    {
      _elements.Add(inventoryItem);
    }

  }
}
