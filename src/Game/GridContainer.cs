/*
 * Marks a grid-laid-out UI region as a drop target. It hit-tests a point against a separate
 * drop-area rectangle, and it exposes a transfer area that dragged elements are parented to while
 * they move.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  [RequireComponent(typeof(GridLayoutGroup))]
  public class GridContainer : MonoBehaviour
  {
    [SerializeField]
    private RectTransform _dropArea;
    [SerializeField]
    private RectTransform _transferArea;

    private RectTransform _transform;
    private GridLayoutGroup _layoutGroup;
    /// <summary>
    /// Allocated once in Awake and refilled on every hit test, so ContainsPointer allocates no new
    /// array per call.
    /// </summary>
    private Vector3[] _corners;

    public RectTransform Transform
    {
      get { return _transform; }
    }

    public RectTransform TransferArea
    {
      get { return _transferArea; }
    }

    void Awake()
    {
      _transform = GetComponent<RectTransform>();
      _layoutGroup = GetComponent<GridLayoutGroup>();
      _corners = new Vector3[4];
    }

    public bool ContainsPointer(Vector2 position)
    {
      // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is the
      // minimum corner and index 2 the maximum.
      _dropArea.GetWorldCorners(_corners);
      var min = _corners[0];
      var max = _corners[2];
      var rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);

      return rect.Contains(position);
    }
  }
}
