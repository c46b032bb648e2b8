/*
 * An inventory widget that shows an item's icon, spawns a hover tooltip that follows the mouse,
 * and drags between the two areas of an InventoryTransfer. When its GridElement lands in a
 * different grid, it asks the transfer to move the item. If that succeeds, it moves itself from
 * the old area's widget list to the new one and points at the new area. The optional validator,
 * checked against its current area's inventory, decides whether a drag may end anywhere but where
 * it started.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
  [RequireComponent(typeof (GridElement))]
  public class InventoryItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
  {
    [SerializeField]
    private Image m_IconImage;

    [SerializeField]
    private ItemInfoPopup m_Popup;

    private GridElement _gridElement;
    private InventoryArea _area;
    private Item _item;
    private Func<Inventory, Item, bool> _validator;
    private ItemInfoPopup _popup;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
      _popup = ((GameObject)Instantiate(m_Popup.gameObject)).GetComponent<ItemInfoPopup>();
      _popup.transform.SetParent(_area.Transfer.transform);
      _popup.Initialize(_item);
      _popup.SetPosition(eventData.position);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
      if (_popup != null)
      {
        Destroy(_popup.gameObject);
      }
    }

    public GridElement GridElement
    {
      get { return _gridElement; }
    }

    public Item Item
    {
      get { return _item; }
    }

    public bool IsTransferrable
    {
      get
      {
        if (_validator != null)
        {
          return _validator(_area.Inventory, _item);
        }
        return true;
      }
    }


    void Awake()
    {
      _gridElement = GetComponent<GridElement>();
    }

    void OnDestroy()
    {
      if (GridElement != null)
      {
        GridElement.ContainerChanged -= GridElementOnContainerChanged;
      }
      // The tooltip sits under the transfer object, so it would outlive an item destroyed while
      // hovered.
      if (_popup != null)
      {
        Destroy(_popup.gameObject);
      }

    }

    void Update()
    {
      if (_popup != null)
      {
        _popup.SetPosition(Input.mousePosition);
      }
    }

    public void Initialize(InventoryArea area, Item item, Func<Inventory, Item, bool> validator = null)
    {
      _area = area;
      _item = item;
      _validator = validator;
      // Both grids come from the transfer's areas. Validator is passed as a method, so the check
      // reads the current area each time a drag ends.
      GridElement.Initialize(area.Transfer.AreaA.Grid, area.Transfer.AreaB.Grid, Validator);
      GridElement.SetContainer(area.Grid);
      m_IconImage.sprite = _item.IconSprite;
      GridElement.ContainerChanged += GridElementOnContainerChanged;
    }

    void GridElementOnContainerChanged(GridElement gridElement)
    {
      // The direction is decided by the area held before the change: from A the item goes to B,
      // otherwise it goes to A.
      if (_area == _area.Transfer.AreaA)
      {
        if (_area.Transfer.TransferToB(_item))
        {
          _area.Transfer.AreaA.RemoveItemElement(this);
          _area.Transfer.AreaB.AddItemElement(this);
          _area = _area.Transfer.AreaB;
        }
      }
      else
      {
        if (_area.Transfer.TransferToA(_item))
        {
          _area.Transfer.AreaB.RemoveItemElement(this);
          _area.Transfer.AreaA.AddItemElement(this);
          _area = _area.Transfer.AreaA;
        }
      }
    }

    public bool Validator()
    {
      return IsTransferrable;
    }

  }
}
