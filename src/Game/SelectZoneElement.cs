/*
 * A map tile in a zone-selection dialog. Initialize shows the zone's map icon, or a hidden icon if
 * the zone is neither discovered nor home, and rebuilds one monster icon per enemy group; a null
 * zone just hides the image. Hovering asks the dialog to show or clear zone info, and clicking
 * selects the zone when allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
  public class SelectZoneElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
  {
    [SerializeField]
    private Image m_Image;
    [SerializeField]
    private Sprite m_HiddenIcon;
    [SerializeField]
    private ZoneMonsterIconElement m_IconPrefab;
    [SerializeField]
    private RectTransform m_Content;

    private List<ZoneMonsterIconElement> _icons;
    private SelectZoneDialog _dialog;
    private Zone _zone;
    private bool _explore;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
      _dialog.ShowZoneInfo(_zone);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
      _dialog.ShowZoneInfo(null);
    }

    public void Initialize(SelectZoneDialog dialog, Zone zone, bool explore)
    {
      _dialog = dialog;
      _zone = zone;
      _explore = explore;
      if (_zone == null)
      {
        m_Image.gameObject.SetActive(false);
      }
      else
      {
        m_Image.gameObject.SetActive(true);
        // The home tile always shows its real icon, even while undiscovered.
        m_Image.sprite = _zone.Discovered || _zone.IsHomeTile ? zone.MapIcon : m_HiddenIcon;

        // Icons from an earlier Initialize are destroyed, so reusing the tile for another zone
        // doesn't stack them.
        if (_icons != null)
        {
          for (int i = 0; i < _icons.Count; i++)
          {
            var icon = _icons[i];
            Destroy(icon.gameObject);
          }
          _icons.Clear();
        }
        else
        {
          _icons = new List<ZoneMonsterIconElement>(_zone.EnemyGroups.Count);
        }

        for (int i = 0; i < _zone.EnemyGroups.Count; i++)
        {
          var enemy = _zone.EnemyGroups[i];
          var element = ((GameObject)Instantiate(m_IconPrefab.gameObject)).GetComponent<ZoneMonsterIconElement>();
          element.transform.SetParent(m_Content, false);
          element.transform.localScale = Vector3.one;
          element.Initialize(enemy);
          _icons.Add(element);
        }
      }
    }

    public void OnClickedHandler()
    {
      if (_zone == null)
      {
        return;
      }

      // The home tile is never selectable, and an undiscovered zone is selectable only in explore
      // mode.
      if (_zone.IsHomeTile || (!_explore && !_zone.Discovered))
      {
        return;
      }

      _dialog.OnZoneSelected(_zone);
    }
  }
}
