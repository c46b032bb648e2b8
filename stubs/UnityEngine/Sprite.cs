// Stand-in for the Unity engine: Sprite, a blank named placeholder for a picture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
