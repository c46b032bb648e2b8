// Stand-in for the Unity engine: Application (play state, scene loading, paths, URLs).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_IsPlaying;

        /// <summary>True once the host has reset the world or loaded a scene.</summary>
        public static bool isPlaying
        {
            get { return s_IsPlaying; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>Switches to that scene at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            World.PendingLevel = name;
        }

        // Nothing is opened: the request is printed.
        public static void OpenURL(string url)
        {
            Host.Output("[url] " + url);
        }
    }
}
