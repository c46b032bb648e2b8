// Stand-in for the Unity engine: the copying behind Object.Instantiate, done the way Unity's serializer copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Every instance field is copied, except [NonSerialized] ones and values of kinds Unity cannot serialize
    /// (dictionaries, queues, plain non-[Serializable] classes, delegates other than UnityAction): those keep what
    /// the copy's own constructor gave them. Arrays, List&lt;T&gt;, structs and [Serializable] classes are copied by
    /// value; references to engine objects inside the copied hierarchy point at their copies, others stay.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        private static readonly object Skip = new object();

        internal static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Object result;
            if (original is GameObject || original is Component)
            {
                GameObject root = original as GameObject ?? ((Component)original).m_GameObject;
                var pairs = new List<KeyValuePair<Object, Object>>();
                Collect(root, map, pairs);
                foreach (KeyValuePair<Object, Object> p in pairs) CopyFields(p.Key, p.Value, map);
                var copy = (GameObject)map[root];
                Transform t = copy.transform;
                t.m_Parent = null;
                t.m_LocalPosition = root.transform.position;
                t.m_Rotation = root.transform.rotation;
                copy.m_Name = root.m_Name + "(Clone)";
                foreach (KeyValuePair<Object, Object> p in pairs)
                    if (p.Value is GameObject go) World.Objects.Add(go);
                result = (Object)map[original];
                if (!World.Held && copy.m_ActiveSelf) World.WakeTree(copy);
            }
            else
            {
                result = (Object)New(original.GetType());
                map[original] = result;
                CopyFields(original, result, map);
                result.m_Name = original.m_Name + "(Clone)";
            }
            return result;
        }

        // Creates the bare copies of the hierarchy in pre-order, each object followed by its components.
        private static void Collect(GameObject go, Dictionary<object, object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            var copy = new GameObject(true);
            map[go] = copy;
            pairs.Add(new KeyValuePair<Object, Object>(go, copy));
            foreach (Component c in go.m_Components)
            {
                object cc = New(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Object, Object>(c, (Object)cc));
            }
            foreach (Transform child in go.transform.m_Children) Collect(child.m_GameObject, map, pairs);
        }

        private static object New(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// Fields of every access level are taken here, while Unity's serializer copies only public
        /// and [SerializeField] fields and leaves the rest of a clone at its constructor's values.
        /// </summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        // A struct of numbers only (Vector3, Color, ...) copies as it is.
        private static bool IsPlain(Type type)
        {
            if (s_Plain.TryGetValue(type, out bool plain)) return plain;
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!(f.FieldType.IsPrimitive || f.FieldType.IsEnum || (f.FieldType.IsValueType && f.FieldType != type && IsPlain(f.FieldType)))) plain = false;
            return s_Plain[type] = plain;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = Copy(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        // The copy of one value, or Skip for what Unity would not serialize.
        private static object Copy(object v, Dictionary<object, object> map)
        {
            // A null [Serializable] class field stays null here, while Unity's serializer, which
            // does not support null for custom classes, gives the clone a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = v.GetType();
            if (v is string || type.IsPrimitive || type.IsEnum) return v;
            // Listeners held as UnityAction are copied and retargeted here; Unity does not
            // serialize a UnityEvent's runtime listeners, so its clones lose those added with
            // AddListener.
            if (v is UnityAction action)
            {
                if (action.Target is Object target && map.TryGetValue(target, out object newTarget))
                    return Delegate.CreateDelegate(typeof(UnityAction), newTarget, action.Method);
                return action;
            }
            if (v is Delegate) return Skip;
            if (type.IsValueType)
            {
                if (IsPlain(type)) return v;
                object box = New(type);
                CopyFields(v, box, map);
                return box;
            }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[v] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Element(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (object e in (IList)v) copy.Add(Element(e, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = New(type);
                // A [Serializable] object reached twice is copied once and shared, whereas Unity's
                // serializer gives each field its own copy.
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return Skip;
        }

        private static object Element(object e, Dictionary<object, object> map)
        {
            object c = Copy(e, map);
            return c == Skip ? e : c;
        }
    }
}
