/*
 * Shows one enemy group as its enemy's icon, its name and a count such as "3x"; a null group is
 * stored but leaves the fields as they were.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  public class MonsterInfoElement : MonoBehaviour
  {
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_CountText;

    private EnemyGroup _enemy;

    public void Initialize(EnemyGroup e)
    {
      _enemy = e;
      if (_enemy != null)
      {
        m_Icon.sprite = _enemy.enemy.SelectionIcon;
        m_NameText.text = _enemy.enemy.name;
        m_CountText.text = string.Format("{0}x", _enemy.count);
      }
    }
  }
}
