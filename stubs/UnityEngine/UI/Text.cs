// Stand-in for the Unity engine: UI Text, a label.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }
}
