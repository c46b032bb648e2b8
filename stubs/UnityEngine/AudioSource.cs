// Stand-in for the Unity engine: AudioSource; playing records the clip's name and prints it.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Record(clip);
        }

        private static void Record(AudioClip clip)
        {
            if (clip == null) return;
            Host.s_Sounds.Add(clip.name);
            Host.Output("[sound] " + clip.name);
        }
    }
}
