/*
 * One entry in an enemy-selection dialog. It shows an enemy group's icon and name, and its click
 * handler reports only the group's enemy, not its count, back to the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  public class SelectEnemyTypeElement : MonoBehaviour
  {
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_NameText;

    private EnemyGroup _enemy;
    private SelectEnemyTypeDialog _dialog;

    public void Initialize(SelectEnemyTypeDialog dialog, EnemyGroup enemy)
    {
      _dialog = dialog;
      _enemy = enemy;
      m_IconImage.sprite = _enemy.enemy.SelectionIcon;
      m_NameText.text = _enemy.enemy.name;
    }

    public void OnClickedHandler()
    {
      _dialog.OnEnemeySelected(_enemy.enemy);
    }
  }
}
