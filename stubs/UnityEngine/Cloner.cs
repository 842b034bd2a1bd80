// Stand-in for Unity's Instantiate (UnityEngine): clones a GameObject hierarchy (or a component's),
// copying the serialized fields of each component and remapping references that point inside the
// cloned hierarchy to their clones; the clone comes out active with all its children, then gets
// Awake/OnEnable in hierarchy order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Instantiate(Object original, bool pose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component && !(kv.Key is Transform)) CopyComponent((Component)kv.Key, (Component)kv.Value, map);
            if (pose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else if (src.transform.parent != null)
            {
                root.transform.position = src.transform.position;
                root.transform.rotation = src.transform.rotation;
            }
            World.Spawn(new[] { root });
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            // CloneTree copies no active flag, so every object of the clone keeps the default of
            // on even when its source was off, unlike Unity, where a clone of an inactive object
            // stays inactive.
            GameObject go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.CopyLocal(src.transform);
            if (parent != null) go.transform.SetParentRaw(parent);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.Components)
            {
                if (c is Transform || c.IsDestroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Owner = go;
                go.Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.Children)
                if (!child.IsDestroyed) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Engine components: every non-readonly field below Component. Scripts: public and
        /// [SerializeField] fields of serializable types, as Unity serializes them.</summary>
        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).FEnabled = ((Behaviour)src).FEnabled;
            bool engine = src.GetType().Assembly == typeof(Component).Assembly;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(dst, Clone(f.GetValue(src), map, 0));
                }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, 0);
        }

        /// <summary>Types Unity serializes: primitives, enums, strings, Unity objects and values, user
        /// structs, [Serializable] user classes, and arrays or List&lt;T&gt; of those.</summary>
        static bool SerializableType(Type t, int depth)
        {
            if (depth > 7 || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>A copy of a serialized value: Unity objects remapped into the clone, arrays, lists
        /// and user structs or classes copied deeply.</summary>
        static object Clone(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null reference to a serializable user class stays null in the clone, unlike Unity,
            // which serializes such a field as a new empty instance.
            if (v == null) return null;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || depth > 7) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(Clone(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (!SerializableType(t, depth)) return v;
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                    if (!f.IsLiteral) f.SetValue(obj, Clone(f.GetValue(v), map, depth + 1));
            return obj;
        }
    }
}
