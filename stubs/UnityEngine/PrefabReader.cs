// Stand-in for Unity's prefab and scene files (UnityEngine): reads the plain XML form.
// <GameObject name tag layer active position euler scale> (local values) holds nested GameObjects and
// components named by type; a component's attributes set its public fields or properties (and
// [SerializeField] fields): numbers, bools, strings, enum names ("A|B" for flags), "x,y,z" vectors,
// "r,g,b,a" colours, lists split by ';' when there is one, else by ','. "#Root/Child" is an object of
// the same file (or that object's component of the member's type), "@path" a Resources asset (a blank
// Material, Mesh, Texture2D, AudioClip or AnimationClip named after the last segment when no file
// holds it); an AnimationClip may also be given by its bare name; "null" is no reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        sealed class Context
        {
            public string File;
            public List<GameObject> Roots = new List<GameObject>();
            public List<KeyValuePair<Component, XElement>> Pending = new List<KeyValuePair<Component, XElement>>();
        }

        /// <summary>A prefab as a GameObject asset (outside the scene).</summary>
        public static GameObject LoadPrefab(string file)
        {
            XElement doc = XDocument.Load(file).Root;
            if (doc.Name.LocalName != "GameObject") throw new InvalidDataException(file + ": the document element must be <GameObject>");
            Context ctx = new Context { File = file };
            GameObject root = Build(doc, null, ctx, Path.GetFileNameWithoutExtension(file));
            ctx.Roots.Add(root);
            Bind(ctx);
            return root;
        }

        /// <summary>A scene's root objects, built whole; the caller puts them into the scene.</summary>
        public static List<GameObject> LoadScene(string file)
        {
            XElement doc = XDocument.Load(file).Root;
            if (doc.Name.LocalName != "Scene") throw new InvalidDataException(file + ": the document element must be <Scene>");
            Context ctx = new Context { File = file };
            foreach (XElement e in doc.Elements())
            {
                if (e.Name.LocalName != "GameObject") throw new InvalidDataException(file + ": <Scene> holds only <GameObject> elements, not <" + e.Name.LocalName + ">");
                ctx.Roots.Add(Build(e, null, ctx, "GameObject"));
            }
            Bind(ctx);
            return ctx.Roots;
        }

        static GameObject Build(XElement e, Transform parent, Context ctx, string defaultName)
        {
            GameObject go = new GameObject((string)e.Attribute("name") ?? defaultName, true);
            foreach (XAttribute a in e.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "name": break;
                    case "tag": go.tag = v; break;
                    case "layer": go.layer = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "active": go.FActive = bool.Parse(v); break;
                    case "position": go.transform.localPosition = (Vector3)Parse(v, typeof(Vector3), ctx); break;
                    case "euler": go.transform.localEulerAngles = (Vector3)Parse(v, typeof(Vector3), ctx); break;
                    case "scale": go.transform.localScale = (Vector3)Parse(v, typeof(Vector3), ctx); break;
                    default: throw new InvalidDataException(ctx.File + ": unknown GameObject attribute '" + a.Name.LocalName + "'");
                }
            }
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (XElement child in e.Elements())
            {
                string kind = child.Name.LocalName;
                if (kind == "GameObject") { Build(child, go.transform, ctx, "GameObject"); continue; }
                Type t = TypeFinder.ComponentType(kind);
                if (t == null) throw new InvalidDataException(ctx.File + ": no component type named '" + kind + "'");
                // A component RequireComponent already added is the one this element describes.
                Component c = go.GetComponent(t);
                if (t != typeof(Transform) && (c == null || c.GetType() != t || ctx.Pending.Exists(p => ReferenceEquals(p.Key, c))))
                    c = go.AddComponentRaw(t);
                ctx.Pending.Add(new KeyValuePair<Component, XElement>(c, child));
            }
            return go;
        }

        /// <summary>Sets the members once every object of the file exists ('#' references).</summary>
        static void Bind(Context ctx)
        {
            foreach (KeyValuePair<Component, XElement> kv in ctx.Pending)
                foreach (XAttribute a in kv.Value.Attributes())
                    SetMember(kv.Key, a.Name.LocalName, a.Value, ctx);
        }

        static void SetMember(object target, string name, string value, Context ctx)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = target.GetType();
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, F | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                {
                    f.SetValue(target, Parse(value, f.FieldType, ctx));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, F | BindingFlags.DeclaredOnly);
                // Public properties with a public setter are set here too, while Unity's
                // serializer writes fields only, so an attribute can name a property that a Unity
                // prefab file could not hold.
                if (p != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Parse(value, p.PropertyType, ctx), null);
                    return;
                }
            }
            throw new InvalidDataException(ctx.File + ": " + type.Name + " has no public field or property '" + name + "'");
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static float[] Floats(string s, int min, int max, Type t, Context ctx)
        {
            string[] parts = s.Split(',');
            if (parts.Length < min || parts.Length > max) throw new InvalidDataException(ctx.File + ": '" + s + "' is not a " + t.Name);
            float[] r = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) r[i] = float.Parse(parts[i].Trim(), NumberStyles.Float, Inv);
            return r;
        }

        static object Parse(string s, Type t, Context ctx)
        {
            if (t == typeof(string)) return s;
            if (typeof(Object).IsAssignableFrom(t)) return Reference(s.Trim(), t, ctx);
            s = s.Trim();
            if (t == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
            if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, Inv);
            if (t == typeof(Vector3)) { float[] f = Floats(s, 2, 3, t, ctx); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (t == typeof(Vector2)) { float[] f = Floats(s, 2, 2, t, ctx); return new Vector2(f[0], f[1]); }
            if (t == typeof(Color)) { float[] f = Floats(s, 3, 4, t, ctx); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
            if (t == typeof(Rect)) { float[] f = Floats(s, 4, 4, t, ctx); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Quaternion))
            {
                float[] f = Floats(s, 3, 4, t, ctx);
                return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                string[] parts = s.Length == 0 ? new string[0] : s.Split(s.Contains(";") ? ';' : ',');
                IList list = t.IsArray ? (IList)Array.CreateInstance(et, parts.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < parts.Length; i++)
                {
                    object v = Parse(parts[i], et, ctx);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            throw new InvalidDataException(ctx.File + ": cannot read '" + s + "' as " + t.Name);
        }

        static object Reference(string s, Type t, Context ctx)
        {
            if (s.Length == 0 || s == "null") return null;
            if (s.StartsWith("#"))
            {
                GameObject go = Find(s.Substring(1), ctx);
                if (t.IsAssignableFrom(typeof(GameObject))) return go;
                // A reference to a component goes to the first component of that type on the
                // object found, while Unity's scene and prefab files point at one component
                // exactly, so two components of one type on the same object cannot be told apart
                // here.
                Component c = typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
                if (c == null) throw new InvalidDataException(ctx.File + ": " + s + " has no " + t.Name);
                return c;
            }
            if (s.StartsWith("@"))
            {
                string path = s.Substring(1);
                if (path.StartsWith("Resources/")) path = path.Substring("Resources/".Length);
                Object asset = Resources.Load(path, typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t);
                if (asset is GameObject && typeof(Component).IsAssignableFrom(t))
                {
                    asset = ((GameObject)asset).GetComponent(t);
                    if (asset == null) throw new InvalidDataException(ctx.File + ": " + s + " has no " + t.Name);
                }
                if (asset == null) asset = Blank(path.Substring(path.LastIndexOf('/') + 1), t);
                if (asset == null) throw new InvalidDataException(ctx.File + ": no asset " + s + " of type " + t.Name);
                return asset;
            }
            if (t == typeof(AnimationClip)) return new AnimationClip(s);
            throw new InvalidDataException(ctx.File + ": '" + s + "' for a " + t.Name + " must start with # or @");
        }

        static Object Blank(string name, Type t)
        {
            if (t == typeof(Material)) return new Material(name);
            if (t == typeof(Mesh)) return new Mesh(name);
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(name);
            if (t == typeof(AudioClip)) return new AudioClip(name);
            if (t == typeof(AnimationClip)) return new AnimationClip(name);
            return null;
        }

        /// <summary>The object at "Root/Child/..." in this file.</summary>
        static GameObject Find(string path, Context ctx)
        {
            string[] parts = path.Split('/');
            foreach (GameObject root in ctx.Roots)
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null) return t.gameObject;
            }
            throw new InvalidDataException(ctx.File + ": no object at #" + path);
        }
    }
}
