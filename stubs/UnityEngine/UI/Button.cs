// Stand-in for the Unity engine: UI Button; the host clicks it by invoking onClick when it is interactable.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable { get; set; } = true;

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
