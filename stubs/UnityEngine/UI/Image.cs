// Stand-in for the Unity engine: UI Image, showing a sprite.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
