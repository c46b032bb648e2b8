/*
 * Makes a UI element draggable between two grid containers. Dragging lifts it onto the current
 * container's transfer area, and on release it lands in whichever grid is under the pointer or
 * snaps back. An optional validator can veto any move. Placing it in a different container raises
 * ContainerChanged, which listeners use to apply the move. Initialize and SetContainer must run
 * before the first drag, since dragging reads Container.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace Game
{
  public class GridElement : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
  {
    private GridContainer _gridA;
    private GridContainer _gridB;

    private bool _isDragging;
    private Vector2 _dragOffset;

    private RectTransform _transform;
    private GridContainer _container;

    private Func<bool> _validator;

    public event Action<GridElement> ContainerChanged;

    public GridContainer Container
    {
      get { return _container; }
    }

    void Awake()
    {
      _transform = GetComponent<RectTransform>();
    }

    public void Initialize(GridContainer gridA, GridContainer gridB, Func<bool> validator = null)
    {
      _gridA = gridA;
      _gridB = gridB;
      _validator = validator;
    }

    public void SetContainer(GridContainer container)
    {
      // Same container: it only reparents and resets scale, so snapping back after a cancelled
      // drag raises no event.
      if (_container == container)
      {
        _container = container;
        _transform.SetParent(container.transform, false);
        _transform.localScale = Vector3.one;
      }
      else
      {
        _container = container;
        _transform.SetParent(container.transform, false);
        _transform.localScale = Vector3.one;
        if (ContainerChanged != null)
        {
          ContainerChanged(this);
        }
      }
    }

    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
      eventData.Use();
      _transform.SetParent(Container.TransferArea, true);
      // Offset from the pointer to the element, kept so the element doesn't jump to the pointer.
      // For example, a pointer at (100,50) over an element at (90,40) gives (-10,-10).
      _dragOffset = (eventData.position - (Vector2) _transform.position) * -1.0f;
      _isDragging = true;
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
      eventData.Use();
      _transform.position = (eventData.position + _dragOffset);
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
      eventData.Use();
      _isDragging = false;

      if(_validator != null && !_validator())
      {
        SetContainer(_container);
        return;
      }
      GridContainer endContainer = null;
      // Grid A is tested first, so where the two drop areas overlap, A wins.
      if (_gridA.ContainsPointer(eventData.position))
      {
        endContainer = _gridA;
      }
      else if (_gridB.ContainsPointer(eventData.position))
      {
        endContainer = _gridB;
      }

      if (endContainer == null)
      {
        SetContainer(_container);
      }
      else
      {
        SetContainer(endContainer);
      }
    }

    #endregion
  }
}
