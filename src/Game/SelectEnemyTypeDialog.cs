/*
 * Lists one selectable element per enemy group of a zone and sends the picked enemy back to the
 * quest builder's Enemy property before hiding.
 */
namespace Game
{
	using System.Collections.Generic;
	using UnityEngine;

    public class SelectEnemyTypeDialog : ViewBehaviour 
	{
        [SerializeField]
        private SelectEnemyTypeElement m_SelectEnemyTypeElementPrefab;

        [SerializeField]
        private RectTransform m_Content;

        private List<SelectEnemyTypeElement> _elements;

        private List<EnemyGroup> _enemies;

		public void Show(List<EnemyGroup> enemies)
		{
            _enemies = enemies;
            // Elements from the previous opening are destroyed first, so only the given zone's
            // groups are listed.
            if (_elements != null)
            {
                for (int i = 0; i < _elements.Count; i++)                {
                    var element = _elements[i];
                    Destroy(element.gameObject);
                }
                _elements.Clear();
            }
            else
            {
                _elements = new List<SelectEnemyTypeElement>();
            }

            for (int i = 0; i < _enemies.Count; i++)
            {
                var element = ((GameObject)Instantiate(m_SelectEnemyTypeElementPrefab.gameObject)).GetComponent<SelectEnemyTypeElement>();
                // Passing false keeps the prefab's local layout under the content, and the scale
                // is reset to one.
                element.transform.SetParent(m_Content, false);
                element.transform.localScale = Vector3.one;
                element.Initialize(this, _enemies[i]);
                _elements.Add(element);
            }

            Show();
		}

        public void OnEnemeySelected(Enemy enemy)
        {
            // The property ignores the same enemy; a new one refreshes the icon and the submission
            // check.
            Controller.BuildQuest.Enemy = enemy;
            Hide();
        }

	}
}
