/*
 * Tooltip that shows an item's name and value next to a screen point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  public class ItemInfoPopup : MonoBehaviour
  {
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_Value;

    private RectTransform _transform;
    private Item _item;

    void Awake()
    {
      _transform = GetComponent<RectTransform>();
    }

    public void Initialize(Item item)
    {
      _item = item;
      if (_item != null)
      {
        m_NameText.text = _item.name;
        m_Value.text = _item.Value.ToString();
      }
    }

    public void SetPosition(Vector2 position)
    {
      // Shifts the pivot by half the size plus 5. A 100×40 popup at (200,300) moves to (255,275),
      // which puts a centred pivot's top-left corner 5 units off the point.
      position.x += (_transform.sizeDelta.x * 0.5f + 5);
      position.y -= (_transform.sizeDelta.y * 0.5f + 5);
      _transform.position = position;
    }
  }
}
