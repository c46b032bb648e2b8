/*
 * Shows a game event's icon and name in two UI fields; a null event is stored but leaves the
 * fields as they were.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  public class EventInfoElement : MonoBehaviour
  {
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Text m_NameText;

    private GameEvent _event;

    public void Initialize(GameEvent e)
    {
      _event = e;
      if (_event != null)
      {
        m_Icon.sprite = _event.SelectionIcon;
        m_NameText.text = _event.Name;
      }
    }
  }
}
