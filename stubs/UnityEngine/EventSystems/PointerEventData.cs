// Stand-in for the Unity engine: PointerEventData, the pointer event the host passes to handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }
}
