// Stand-in for the Unity engine: the one static world of live objects, messages, frames, destruction and scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();   // live scene objects, creation order
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static bool Held;           // inside a scene build: messages wait until it returns
        internal static long FrameCount;
        internal static double Now;          // game time
        internal static string SceneName;
        internal static string PendingLevel;

        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        // The most derived parameterless declaration of that name, whatever its access modifier.
        private static MethodInfo FindMessage(Type type, string message)
        {
            if (s_Messages.TryGetValue((type, message), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
            s_Messages[(type, message)] = found;
            return found;
        }

        // An exception in a message is logged and the frame goes on, as in Unity.
        internal static void Send(MonoBehaviour target, string message)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return;
            try
            {
                // The return value is dropped. A message written as an IEnumerator, such as a
                // coroutine Start, therefore runs none of its body here, whereas Unity runs such a
                // Start as a coroutine.
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (Held || go.m_Asset || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) WakeTree(go);
            else if (!now && wasActive) SleepTree(go);
        }

        internal static void WakeTree(GameObject go)
        {
            if (go.m_Asset || go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                (c as MonoBehaviour)?.Wake();
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) WakeTree(child.m_GameObject);
        }

        private static void SleepTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) (c as MonoBehaviour)?.Sleep();
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) SleepTree(child.m_GameObject);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines)
                if (c.m_Owner == (object)owner) c.m_Done = true;
        }

        // An asset gets no messages and is in no scene.
        internal static void MarkAsset(GameObject go)
        {
            go.m_Asset = true;
            Objects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                c.m_Asset = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_Children) MarkAsset(child.m_GameObject);
        }

        // --- destruction ---

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (!go.m_Asset && go.activeInHierarchy) SleepTree(go);
                End(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && !mb.m_Asset)
                {
                    mb.Sleep();
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void End(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Asset && !mb.m_Destroyed) Send(mb, "OnDestroy");
            foreach (Transform child in go.transform.m_Children.ToArray()) End(child.m_GameObject);
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            Objects.Remove(go);
        }

        // --- frames ---

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects)
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        private static bool Running(MonoBehaviour mb)
        {
            return mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_Started && Running(mb)) Send(mb, message);
        }

        internal static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            // Game time and deltaTime both advance by the same fixed Host.FrameTime on every
            // frame, unlike Unity, where deltaTime is the measured length of the frame.
            Now += Host.FrameTime;
            Time.s_DeltaTime = Host.FrameTime;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started || !Running(mb)) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame, just before Update. In Unity it runs on its
            // own fixed timestep, zero or more times per frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) c.m_Done = true;
                else if (c.Ready) c.Step();
            }
            Coroutines.RemoveAll(c => c.m_Done);
            Broadcast("LateUpdate");
            while (DestroyQueue.Count > 0)
            {
                Object[] ending = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (Object o in ending) DestroyNow(o);
            }
            if (PendingLevel != null)
            {
                string level = PendingLevel;
                PendingLevel = null;
                if (Scenes.ContainsKey(level)) LoadScene(level);
                else Debug.LogError("Scene '" + level + "' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        // --- scenes ---

        internal static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as '" + name + "'.");
            Application.s_IsPlaying = true;
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            DestroyQueue.RemoveAll(o => o.m_Destroyed);
            SceneName = name;
            int first = Objects.Count;
            Held = true;
            try
            {
                build();
            }
            finally
            {
                Held = false;
            }
            foreach (GameObject go in Objects.GetRange(first, Objects.Count - first).ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    (c as MonoBehaviour)?.Wake();
                }
            }
        }

        // Drops every object without messages; old references then equal null.
        internal static void Clear()
        {
            foreach (GameObject go in Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            Objects.Clear();
            DestroyQueue.Clear();
            Coroutines.Clear();
            Scenes.Clear();
            Held = false;
            FrameCount = 0;
            Now = 0;
            SceneName = null;
            PendingLevel = null;
        }
    }
}
