// Stand-in for the Unity engine: UI GridLayoutGroup, a layout component with nothing to lay out here.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
