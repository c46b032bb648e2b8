// Stand-in for the Unity engine: src imports UnityEngine.SceneManagement without using anything in it; this keeps the namespace in existence.
namespace UnityEngine.SceneManagement
{
    internal static class Placeholder
    {
    }
}
