// Stand-in for the Unity engine: Input, answering what the host feeds in (held states; edges per frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host holds now, what the current frame sees, and the frame before.
        internal static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysBefore = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_ButtonsHeld = new HashSet<int>();
        private static readonly HashSet<int> s_Buttons = new HashSet<int>(), s_ButtonsBefore = new HashSet<int>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_MousePosition;
        internal static string[] s_JoystickNames = new string[0];

        internal static void BeginFrame()
        {
            Shift(s_KeysBefore, s_Keys, s_KeysHeld);
            Shift(s_ButtonsBefore, s_Buttons, s_ButtonsHeld);
        }

        private static void Shift<T>(HashSet<T> before, HashSet<T> now, HashSet<T> held)
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
        }

        internal static void Clear()
        {
            foreach (var set in new[] { s_KeysHeld, s_Keys, s_KeysBefore }) set.Clear();
            foreach (var set in new[] { s_ButtonsHeld, s_Buttons, s_ButtonsBefore }) set.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
            s_JoystickNames = new string[0];
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key) && !s_KeysBefore.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !s_Keys.Contains(key) && s_KeysBefore.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return s_Buttons.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Buttons.Contains(button) && !s_ButtonsBefore.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_Buttons.Contains(button) && s_ButtonsBefore.Contains(button);
        }

        /// <summary>A key or mouse button is held.</summary>
        public static bool anyKey
        {
            get { return s_Keys.Count > 0 || s_Buttons.Count > 0; }
        }

        /// <summary>A key or mouse button went down this frame.</summary>
        public static bool anyKeyDown
        {
            get { return !s_KeysBefore.IsSupersetOf(s_Keys) || !s_ButtonsBefore.IsSupersetOf(s_Buttons); }
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static float GetAxis(string axisName)
        {
            // An axis the host never set gives 0 in this stub, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up.
            return s_Axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            // In this stub this gives the same value as GetAxis, unlike Unity, where GetAxis
            // smooths the input and GetAxisRaw does not.
            return GetAxis(axisName);
        }

        public static string[] GetJoystickNames()
        {
            return (string[])s_JoystickNames.Clone();
        }
    }
}
