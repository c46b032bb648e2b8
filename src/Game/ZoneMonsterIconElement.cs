/*
 * Shows an enemy group's icon, scaled by the value m_ScaleInterpolation gives for the group's
 * count; a null group leaves the icon untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviVio;

namespace Game
{
  public class ZoneMonsterIconElement : MonoBehaviour
  {
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private InterpolationVector3 m_ScaleInterpolation;

    private EnemyGroup _enemy;

    public void Initialize(EnemyGroup enemyGroup)
    {
      _enemy = enemyGroup;
      if (_enemy != null)
      {
        m_Icon.sprite = _enemy.enemy.SelectionIcon;
        m_Icon.transform.localScale = m_ScaleInterpolation.Evaluate(_enemy.count);
      }
    }
  }
}
