/*
 * Shows the zone map as a grid of selectable elements, one per map cell, with an info panel that
 * lists a zone's enemy groups and events. Show rebuilds the grid and hides the panel. ShowZoneInfo
 * fills or hides the panel. OnZoneSelected writes the zone to the quest builder's Zone property
 * and hides the dialog.
 */
namespace Game
{
	using System;
	using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

	public class SelectZoneDialog : ViewBehaviour 
	{
        [SerializeField]
        private GameObject m_ElementPrefab;

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private GameObject m_InfoContainer;

        [SerializeField]
        private Image m_LandscapeImage;

        [SerializeField]
        private Text m_ZoneName;

		[SerializeField]
        private RectTransform m_EnemyContent;
        
        [SerializeField]
        private RectTransform m_EventContent;

        [SerializeField]
        private MonsterInfoElement m_MonsterInfoPrefab;

        [SerializeField]
        private EventInfoElement m_EventInfoPrefab;

        [SerializeField]
        private Sprite m_HiddenAreaIcon;

        private List<MonsterInfoElement> _monsterInfos;
        private List<EventInfoElement> _eventInfos;
        /// <summary>
        /// Allocated on the first Show with that map's dimensions and reused afterwards.
        /// </summary>
        private SelectZoneElement[,] _elements;
        private Zone[,] _map;
        private Zone _zoneInfo;

		public void Show(Zone[,] map)
        {
            _map = map;
            // Previous elements are destroyed and the same array is refilled, so grids never
            // stack.
            if (_elements != null)
            {
                for (int i = 0; i < _elements.GetLength(0); i++)
                {
                    for (int j = 0; j < _elements.GetLength(1); j++)
                    {
                        Destroy(_elements[i, j].gameObject);
                    }
                }
            }
            else
            {
                _elements = new SelectZoneElement[_map.GetLength(0), _map.GetLength(1)];
            }

            // Loops over the array's dimensions. A 4 by 3 map gives 12 elements, added under the
            // content in the order [0,0], [0,1] and so on.
            for (int i = 0; i < _elements.GetLength(0); i++)
            {
                for (int j = 0; j < _elements.GetLength(1); j++)
                {
                    var element = ((GameObject)Instantiate(m_ElementPrefab)).GetComponent<SelectZoneElement>();
                    element.transform.SetParent(m_Content, false);
                    element.transform.localScale = Vector3.one;
                    // The last argument is true only while an Explore quest is being built.
                    element.Initialize(this, _map[i, j], Controller.BuildQuest.QuestType == QuestType.Explore);
                    _elements[i, j] = element;
                }
            }

            // The info panel starts hidden until a zone is passed to ShowZoneInfo.
            ShowZoneInfo(null);
            Show();
        }

		public void OnZoneSelected(Zone zone)
		{
            // The Zone setter ignores the current zone; a new one may drop a chosen enemy that has
            // none alive there.
            Controller.BuildQuest.Zone = zone;
            Hide();
		}

        public void ShowZoneInfo(Zone zone)
        {
            _zoneInfo = zone;
            if (_zoneInfo != null)
            {
                m_InfoContainer.SetActive(true);
                // Same rule as the quest builder's zone icon: only a discovered zone or the home
                // tile shows its map icon.
                m_LandscapeImage.sprite = (_zoneInfo.Discovered || _zoneInfo.IsHomeTile) ? zone.MapIcon : this.m_HiddenAreaIcon;
                m_ZoneName.text = zone.name;

                // Entries from the previously shown zone are destroyed before this zone's groups
                // are added.
                if (_monsterInfos != null)
                {
                    for (int i = 0; i < _monsterInfos.Count; i++)
                    {
                        Destroy(_monsterInfos[i].gameObject);
                    }
                    _monsterInfos.Clear();
                }
                else
                {
                    // Capacity comes from the first zone shown, and later zones reuse the list.
                    _monsterInfos = new List<MonsterInfoElement>(_zoneInfo.EnemyGroups.Count);
                }

                for (int i = 0; i < _zoneInfo.EnemyGroups.Count; i++)
                {
                    var enemyGroup = _zoneInfo.EnemyGroups[i];
                    var element = ((GameObject)Instantiate(m_MonsterInfoPrefab.gameObject)).GetComponent<MonsterInfoElement>();
                    element.transform.SetParent(m_EnemyContent, false);
                    element.transform.localScale = Vector3.one;
                    element.Initialize(enemyGroup);
                    _monsterInfos.Add(element);
                }

                //
                // Events
                //
                if (_eventInfos != null)
                {
                    for (int i = 0; i < _eventInfos.Count; i++)
                    {
                        Destroy(_eventInfos[i].gameObject);
                    }
                    _eventInfos.Clear();
                }
                else
                {
                    _eventInfos = new List<EventInfoElement>(_zoneInfo.Events.Count);
                }

                // Events are listed the same way as enemy groups, under their own content.
                for (int i = 0; i < _zoneInfo.Events.Count; i++)
                {
                    var gameEvent = _zoneInfo.Events[i];
                    var element = ((GameObject)Instantiate(m_EventInfoPrefab.gameObject)).GetComponent<EventInfoElement>();
                    element.transform.SetParent(m_EventContent, false);
                    element.transform.localScale = Vector3.one;
                    element.Initialize(gameEvent);
                    _eventInfos.Add(element);
                }
            }
            else
            {
                // A null zone only hides the panel; its entries stay until another zone is shown.
                m_InfoContainer.SetActive(false);
            }
        }
	}
}
