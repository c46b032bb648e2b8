// Stand-in for the Unity engine: the host's side of it (frames, scenes, assets, input, output).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<string> s_Sounds = new List<string>();

        // --- frames ---

        /// <summary>Game seconds per frame.</summary>
        public static float FrameTime { get; set; } = 0.05f;

        /// <summary>
        /// One frame: input edges, time, Start, FixedUpdate, Update, coroutines, LateUpdate, then destroyed objects end
        /// and a pending Application.LoadLevel switches scene.
        /// </summary>
        public static void Frame()
        {
            World.Frame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = World.Now + seconds;
            while (World.Now + 1e-6 < end) World.Frame();
        }

        // --- scenes ---

        public static void RegisterScene(string name, Action build)
        {
            World.Scenes[name] = build;
        }

        /// <summary>
        /// Ends every object of the current scene (OnDisable, OnDestroy) but those DontDestroyOnLoad keeps, runs the
        /// builder with messages held, then wakes what it built that is active, in creation order.
        /// </summary>
        public static void LoadScene(string name)
        {
            World.LoadScene(name);
        }

        public static string SceneName
        {
            get { return World.SceneName; }
        }

        /// <summary>The scene's live root objects in creation order.</summary>
        public static IList<GameObject> Roots
        {
            get { return World.Objects.FindAll(go => go.transform.m_Parent == null && !go.m_Destroyed).AsReadOnly(); }
        }

        /// <summary>A fresh world: no scene, objects, scenes or resources; time 0; input and sounds cleared; Random seeded with 0.</summary>
        public static void Reset()
        {
            World.Clear();
            Resources.s_Assets.Clear();
            Input.Clear();
            s_Sounds.Clear();
            Time.s_DeltaTime = 0f;
            FrameTime = 0.05f;
            Seed(0);
            Output = Console.WriteLine;
            Application.s_IsPlaying = true;
        }

        // --- assets ---

        /// <summary>
        /// Marks an object (a GameObject with its hierarchy) as an asset: no messages, not in the scene, kept across
        /// scene loads. Its Instantiate copies are live.
        /// </summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            if (obj is Component c) World.MarkAsset(c.m_GameObject);
            else if (obj is GameObject go) World.MarkAsset(go);
            else obj.m_Asset = true;
            return obj;
        }

        /// <summary>What Resources.Load and LoadAsync find at that path.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            Resources.s_Assets[path] = asset;
        }

        // --- serialized fields ---

        /// <summary>Sets a field by name, any access modifier, searching base classes.</summary>
        public static void Set(object target, string field, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, flags);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            throw new ArgumentException("No field '" + field + "' on " + target.GetType().FullName + ".");
        }

        // --- input ---

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.s_KeysHeld.Add(key);
            else Input.s_KeysHeld.Remove(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held) Input.s_ButtonsHeld.Add(button);
            else Input.s_ButtonsHeld.Remove(button);
        }

        public static Vector3 MousePosition
        {
            get { return Input.s_MousePosition; }
            set { Input.s_MousePosition = value; }
        }

        /// <summary>What Input.GetAxis and GetAxisRaw answer for that axis.</summary>
        public static void SetAxis(string name, float value)
        {
            Input.s_Axes[name] = value;
        }

        public static string[] JoystickNames
        {
            get { return Input.s_JoystickNames; }
            set { Input.s_JoystickNames = value ?? new string[0]; }
        }

        // --- random ---

        public static void Seed(int seed)
        {
            Random.InitState(seed);
        }

        // --- output ---

        /// <summary>Where log lines and played sounds go.</summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        /// <summary>Names of the AudioClips played, in order.</summary>
        public static IList<string> SoundsPlayed
        {
            get { return s_Sounds; }
        }
    }
}
