// Stand-in for the Unity engine: TextMesh, text shown in the world.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }
}
