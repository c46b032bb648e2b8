/*
 * Lists one element per item. It routes the pick to the quest builder as either the delivery item
 * or the collectable item, depending on the flag given to Show.
 */
namespace Game
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SelectItemTypeDialog : ViewBehaviour 
    {
        [SerializeField]
        private SelectItemTypeElement m_SelectItemTypeElementPrefab;

        [SerializeField]
        private RectTransform m_Content;

        private List<SelectItemTypeElement> _elements;

        private List<Item> _items;

        private bool _isDelivery;

        public void Show(List<Item> items, bool isDelivery)
        {
            _items = items;
            _isDelivery = isDelivery;
            // Old elements are destroyed before the new list is built, so reopening never stacks
            // entries.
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
                _elements = new List<SelectItemTypeElement>();
            }

            for (int i = 0; i < _items.Count; i++)
            {
                var element = ((GameObject)Instantiate(m_SelectItemTypeElementPrefab.gameObject)).GetComponent<SelectItemTypeElement>();
                element.transform.SetParent(m_Content, false);
                element.transform.localScale = Vector3.one;
                element.Initialize(this, _items[i]);
                _elements.Add(element);
            }

            Show();
        }

        public void OnItemSelected(Item item)
        {
            if (_isDelivery)
            {
                // Setting the delivery item takes it out of the working inventory and returns any
                // previous one.
                Controller.BuildQuest.DeliverItem = item;
            }
            else
            {
                // A collectable item is only referenced; no inventory changes.
                Controller.BuildQuest.CollectableItem = item;
            }
            Hide();
        }
        
    }
}
