/*
 * Moves items between the inventories shown in two InventoryAreas and records each move so Clear
 * can undo it. Initialize must run after Awake has created the lists; it rebuilds both areas and
 * resets the records. Each transfer checks that the source holds the item and passes the
 * validator. It then moves the item between the inventories and raises OnTransfer with the source
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
  public class InventoryTransfer : MonoBehaviour
  {
    [SerializeField]
    private InventoryArea m_AreaA;
    [SerializeField]
    private InventoryArea m_AreaB;

    /// <summary>
    /// An item moved back to where it started is removed from the opposite list rather than added,
    /// so each list holds only items still away from their starting side.
    /// </summary>
    private List<Item> _transferredToA;
    private List<Item> _transferredToB;
    private int _goldDelta;

    private Func<Inventory, Item, bool> _validator;

    public event Action<Inventory, Item> OnTransfer;

    public InventoryArea AreaA
    {
      get { return m_AreaA; }
    }

    public InventoryArea AreaB
    {
      get { return m_AreaB; }
    }

    void Awake()
    {
      _transferredToA = new List<Item>();
      _transferredToB = new List<Item>();
    }

    public void Initialize(Inventory inventoryA, Inventory inventoryB, Func<Inventory, Item, bool> validator)
    {
      _validator = validator;
      Debug.Log(string.Format("inventoryA.ItemsList.Count: {0}", inventoryA.ItemsList.Count));

      AreaA.InitializeInventory(this, inventoryA, validator);
      AreaB.InitializeInventory(this, inventoryB, validator);
      _transferredToA.Clear();
      _transferredToB.Clear();
      _goldDelta = 0;
    }

    public void Clear()
    {
      // Moving a widget back through SetContainer raises ContainerChanged, which calls the reverse
      // transfer. That transfer removes the item from the list being walked, so the loop runs
      // backwards from the end.
      for (int i = _transferredToA.Count - 1; i >= 0; i--)
      {
        var item = AreaA.GetInventoryItem(_transferredToA[i]);
        item.GridElement.SetContainer(AreaB.Grid);
      }
      _transferredToA.Clear();
      for (int i = _transferredToB.Count - 1; i >= 0; i--)
      {
        var item = AreaB.GetInventoryItem(_transferredToB[i]);
        item.GridElement.SetContainer(AreaA.Grid);
      }
      _transferredToB.Clear();

      // Gold moves opposite to _goldDelta: a positive delta is taken from A and given to B.
      AreaA.AddGold(-_goldDelta);
      AreaB.AddGold(_goldDelta);
    }

    public bool TransferToA(Item item)
    {
      if (!AreaB.Contains(item) || (_validator != null && !_validator(AreaB.Inventory, item)))
      {
        Debug.LogWarning("Can't transfer item that doesn't exist in source inventory");
        return false;
      }

      if (_transferredToB.Contains(item))
      {
        _transferredToB.Remove(item);
      }
      else
      {
        _transferredToA.Add(item);
      }

      AreaB.RemoveItem(item);
      AreaA.AddItem(item);
      
      if (OnTransfer != null)
      {
        OnTransfer(AreaB.Inventory, item);
      }
      return true;
    }

    public bool TransferToB(Item item)
    {
      if (!AreaA.Contains(item) || (_validator != null && !_validator(AreaA.Inventory, item)))
      {
        Debug.LogWarning("Can't transfer item that doesn't exist in source inventory");
        return false;
      }
      if(_transferredToA.Contains(item))
      {
        _transferredToA.Remove(item);
      } else
      {
        _transferredToB.Add(item);
      }

      AreaA.RemoveItem(item);
      AreaB.AddItem(item);

      if(OnTransfer != null)
      {
        OnTransfer(AreaA.Inventory, item);
      }
      return true;
    }

    

    public void TransferGoldToA(int amount)
    {
      if (!AreaB.ContainsGold(amount))
      {
        Debug.LogWarning("Can't transfer gold that doesn't exist in source inventory");
        return;
      }
    }

    public void TransferGoldToB(int amount)
    {
      if (!AreaA.ContainsGold(amount))
      {
        Debug.LogWarning("Can't transfer gold that doesn't exist in source inventory");
        return;
      }
    }
  }
}
