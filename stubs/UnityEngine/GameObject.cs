// Stand-in for Unity's GameObject (UnityEngine), Unity 3 rules: every object has its own active flag
// (a parent's flag does not hide its children), components, tags, layers, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool FActive = true;
        /// <summary>Part of a Resources asset (prefab): outside the scene, no lifecycle, not found by Find.</summary>
        internal bool IsAsset;
        internal bool KeepOnLoad;
        readonly Transform FTransform;

        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, whose tag setter throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            IsAsset = asAsset;
            FTransform = new Transform();
            FTransform.Owner = this;
            Components.Add(FTransform);
            if (!asAsset) World.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return FTransform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        /// <summary>All scene objects, not assets, not destroyed, whose own active flag is on.</summary>
        internal static IEnumerable<GameObject> LiveActive
        {
            get
            {
                foreach (GameObject go in World.Objects.ToArray())
                    if (!go.IsDestroyed && go.FActive) yield return go;
            }
        }

        /// <summary>Unity 3 activation: the object's own flag. Turning it on runs Awake/OnEnable of
        /// its components, turning it off runs OnDisable and stops its coroutines.</summary>
        public bool active
        {
            get { return FActive; }
            set
            {
                if (FActive == value) return;
                FActive = value;
                if (value) World.Activate(this); else World.Deactivate(this);
            }
        }

        /// <summary>Sets the flag on the whole subtree, then runs the callbacks in hierarchy order.</summary>
        public void SetActiveRecursively(bool state)
        {
            List<GameObject> changed = new List<GameObject>();
            foreach (GameObject go in transform.Subtree())
            {
                if (go.FActive == state) continue;
                go.FActive = state;
                changed.Add(go);
            }
            foreach (GameObject go in changed)
            {
                if (go.FActive != state) continue;
                if (state) World.Activate(go); else World.Deactivate(go);
            }
        }

        // ---- components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = TypeFinder.ComponentType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: no component type named '" + className + "'");
                return null;
            }
            return AddComponent(t);
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType);
            if (c != null && !IsAsset) World.ActivateComponent(c);
            return c;
        }

        /// <summary>Creates and attaches a component (and what it requires) without lifecycle calls.</summary>
        internal Component AddComponentRaw(Type t)
        {
            if (t == typeof(Transform)) return null;
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                throw new ArgumentException("AddComponent: " + t.Name + " is not a component type");
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponentRaw(r);
            Component c = (Component)Activator.CreateInstance(t, true);
            c.Owner = this;
            Components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
                if (!c.IsDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in GetComponents(typeof(T))) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Components)
                if (!c.IsDestroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        /// <summary>Depth first from this object; only components on active objects count.</summary>
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject go in transform.Subtree())
            {
                if (!go.FActive) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // ---- messages

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method on every MonoBehaviour of this object (enabled or not).</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in Components.ToArray())
            {
                if (c.IsDestroyed || !(c is MonoBehaviour)) continue;
                if (World.Send(c, methodName, value, true)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding

        /// <summary>An active scene object by name, or by a name path "a/b/c" matching the end of the
        /// object's path ("/a/b" anchors at a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in World.Objects)
            {
                if (go.IsDestroyed || !go.FActive) continue;
                if (go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && rooted && t.parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing and gives null here, unlike Unity, which throws
            // when the tag is not defined.
            foreach (GameObject go in World.Objects)
                if (!go.IsDestroyed && go.FActive && go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, unlike Unity, which throws when the tag
            // is not defined.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in World.Objects)
                if (!go.IsDestroyed && go.FActive && go.tag == tag) list.Add(go);
            return list.ToArray();
        }
    }

    /// <summary>Finds component types by simple name across the loaded assemblies.</summary>
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> Cache = new Dictionary<string, Type>();

        public static Type ComponentType(string name)
        {
            Type t;
            if (Cache.TryGetValue(name, out t)) return t;
            t = Search(name);
            if (t == null && LoadReferenced()) t = Search(name);
            if (t != null) Cache[name] = t;
            return t;
        }

        static Type Search(string name)
        {
            Type found = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.Name != name || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                    if (found == null || t.Namespace == null) found = t;
                }
            }
            return found;
        }

        /// <summary>Loads the assemblies referenced by loaded ones and those beside the program (the
        /// game's may not be loaded yet when a scene names its scripts).</summary>
        static bool LoadReferenced()
        {
            bool any = false;
            HashSet<string> loaded = new HashSet<string>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(a.GetName().Name);
            List<AssemblyName> wanted = new List<AssemblyName>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (!a.IsDynamic) wanted.AddRange(a.GetReferencedAssemblies());
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { wanted.Add(AssemblyName.GetAssemblyName(file)); } catch (Exception) { }
            }
            foreach (AssemblyName r in wanted)
            {
                if (loaded.Contains(r.Name) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft")) continue;
                loaded.Add(r.Name);
                try { Assembly.Load(r); any = true; } catch (Exception) { }
            }
            return any;
        }
    }
}
