// Stand-in for the Unity engine: AudioClip, a blank named placeholder for a sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
