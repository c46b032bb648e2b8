// Stand-in for the Unity engine: Resources, the assets the host registered by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>The asset at the path if it is of that type, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            return path != null && s_Assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>A request that is done from the next frame on.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest();
        }
    }

    public class ResourceRequest : YieldInstruction
    {
        private readonly long m_Frame;

        internal ResourceRequest()
        {
            m_Frame = World.FrameCount;
        }

        public bool isDone
        {
            get { return World.FrameCount > m_Frame; }
        }
    }
}
