/*
 * One entry in an item-selection dialog that shows an item's icon and name and hands that item to
 * the dialog when its click handler runs; Initialize must come first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  public class SelectItemTypeElement : MonoBehaviour
  {
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_NameText;

    private Item _item;
    private SelectItemTypeDialog _dialog;

    public void Initialize(SelectItemTypeDialog dialog, Item item)
    {
      _dialog = dialog;
      _item = item;
      m_IconImage.sprite = _item.IconSprite;
      m_NameText.text = _item.name;
    }

    public void OnClickedHandler()
    {
      _dialog.OnItemSelected(_item);
    }
  }
}
