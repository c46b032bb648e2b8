// Stand-in for the Unity engine: Time, the game clock the host's frames advance.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_DeltaTime;

        /// <summary>Seconds of the current frame (0 before the first frame).</summary>
        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float time
        {
            get { return (float)World.Now; }
        }

        // Nothing scales time here, so unscaled time is game time.
        public static float unscaledTime
        {
            get { return (float)World.Now; }
        }
    }
}
