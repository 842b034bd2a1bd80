// Stand-in for Unity's player internals (UnityEngine): the scene object list, the lifecycle messages
// (Awake, OnEnable, Start, OnDisable, OnDestroy) found by name as Unity does, coroutines, Invokes,
// destroys at the end of the frame and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the imitation player's whole state in static lists: scene objects, behaviours waiting
    /// for Start, running coroutines, pending Invokes and queued destroys, all reset by Clear.
    /// Messages are found by reflection and cached per type and name, and the frame work is split
    /// into separate phases: RunStarts, RunUpdate, RunCoroutines, RunInvokes and ProcessDestroys.
    /// </summary>
    internal static class World
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<Object> DestroyQueue = new List<Object>();
        public static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        public static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        public static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        public static double Now;
        public static string PendingLevel;
        public static AsyncOperation PendingOp;

        // ---- messages by name

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>The method of that name (0 or 1 parameter) on the type or a base class, any visibility.</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length == 0) found = m;
                    }
            Methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on a component if it has it (a one-parameter method gets arg when
        /// withArg, else its default); exceptions are logged as Unity does.</summary>
        public static bool Send(Component c, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            Invoke(c, m, withArg ? arg : null);
            return true;
        }

        public static bool Send(Component c, string name) { return Send(c, name, null, false); }

        static object Invoke(Component c, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { ArgFor(ps[0].ParameterType, arg) };
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        static object ArgFor(Type t, object arg)
        {
            if (arg != null || !t.IsValueType) return arg;
            return Activator.CreateInstance(t);
        }

        /// <summary>Calls a method by name for StartCoroutine(string), Invoke and button targets.</summary>
        public static object Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + c.GetType().Name + "." + name + " which does not exist");
                return null;
            }
            return Invoke(c, m, arg);
        }

        /// <summary>
        /// Unity only logs an exception thrown by a message; this stub also collects it in
        /// Player.Exceptions.
        /// </summary>
        public static void Report(Exception e)
        {
            Player.Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- activation

        /// <summary>Awake once, then OnEnable when enabled, for a component on an active scene object.</summary>
        public static void ActivateComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (c.IsDestroyed || go == null || go.IsAsset || go.IsDestroyed || !go.FActive || c is Transform) return;
            if (!c.Awoken)
            {
                c.Awoken = true;
                if (c is MonoBehaviour)
                {
                    PendingStart.Add((MonoBehaviour)c);
                    Send(c, "Awake");
                }
                if (c.IsDestroyed || go.IsDestroyed || !go.FActive) return;
            }
            if (c.Live || (c is Behaviour && !((Behaviour)c).FEnabled)) return;
            c.Live = true;
            c.OnEngineEnable();
            if (c is MonoBehaviour) Send(c, "OnEnable");
        }

        public static void DeactivateComponent(Component c)
        {
            if (!c.Live) return;
            c.Live = false;
            c.OnEngineDisable();
            if (c is MonoBehaviour) Send(c, "OnDisable");
        }

        public static void Activate(GameObject go)
        {
            if (go.IsAsset || go.IsDestroyed) return;
            foreach (Component c in go.Components.ToArray())
            {
                if (!go.FActive) return;
                ActivateComponent(c);
            }
        }

        /// <summary>OnDisable on its components and, as in Unity, its coroutines stop.</summary>
        public static void Deactivate(GameObject go)
        {
            if (go.IsAsset || go.IsDestroyed) return;
            foreach (Component c in go.Components.ToArray())
            {
                DeactivateComponent(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
        }

        /// <summary>Puts a hierarchy built whole (clone or scene roots) into the scene, then runs
        /// Awake and OnEnable on each active object's components in hierarchy order.</summary>
        public static void Spawn(IList<GameObject> roots)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject r in roots) all.AddRange(r.transform.Subtree());
            foreach (GameObject go in all)
            {
                go.IsAsset = false;
                Objects.Add(go);
            }
            foreach (GameObject go in all) if (go.FActive) Activate(go);
        }

        // ---- coroutines

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.active)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { Owner = owner, MethodName = methodName };
            co.Stack.Push(routine);
            co.Step();
            if (!co.Done) Coroutines.Add(co);
            return co;
        }

        public static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines) if (ReferenceEquals(c.Owner, owner)) c.Done = true;
        }

        public static void RunCoroutines()
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner == null) { co.Done = true; continue; }
                if (co.Ready()) co.Step();
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        public static void RunInvokes()
        {
            foreach (InvokeEntry e in Invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner == null) { e.Cancelled = true; continue; }
                if (Now < e.Due - 1e-6) continue;
                if (e.Rate > 0f) e.Due += e.Rate; else e.Cancelled = true;
                Call(e.Owner, e.Method, null);
            }
            Invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- frame phases

        public static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<MonoBehaviour> ready = PendingStart.FindAll(b => b.IsDestroyed || b.Live);
                if (ready.Count == 0) return;
                PendingStart.RemoveAll(b => b.IsDestroyed || b.Live);
                foreach (MonoBehaviour b in ready)
                {
                    if (b.IsDestroyed || !b.Live || b.Started) continue;
                    b.Started = true;
                    Send(b, "Start");
                }
            }
        }

        /// <summary>Update or LateUpdate on every started, enabled behaviour of an active object.</summary>
        public static void RunUpdate(string message)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.IsDestroyed || !go.FActive) continue;
                foreach (Component c in go.Components.ToArray())
                    if (c is MonoBehaviour && c.Live && c.Started && !c.IsDestroyed && go.FActive) Send(c, message);
            }
        }

        public static void ProcessDestroys()
        {
            while (DestroyQueue.Count > 0)
            {
                Object[] batch = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        public static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.IsDestroyed) return;
            if (o is GameObject) DestroyHierarchy((GameObject)o);
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component)
            {
                Component c = (Component)o;
                DeactivateComponent(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                if (c.Awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.IsDestroyed = true;
                c.gameObject.Components.Remove(c);
            }
            else o.IsDestroyed = true;
        }

        static void DestroyHierarchy(GameObject root)
        {
            List<GameObject> all = new List<GameObject>(root.transform.Subtree());
            foreach (GameObject go in all)
                foreach (Component c in go.Components.ToArray())
                {
                    DeactivateComponent(c);
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            foreach (GameObject go in all)
                foreach (Component c in go.Components.ToArray())
                    if (c.Awoken && c is MonoBehaviour && !c.IsDestroyed) Send(c, "OnDestroy");
            root.transform.SetParentRaw(null);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.Components) c.IsDestroyed = true;
                go.IsDestroyed = true;
                Objects.Remove(go);
            }
        }

        // ---- levels

        public static void RequestLevel(string name, AsyncOperation op)
        {
            if (PendingOp != null && PendingOp != op) PendingOp.Done = true;
            PendingLevel = name;
            PendingOp = op;
        }

        /// <summary>Destroys the roots not kept, builds the scene's roots, runs their Awake/OnEnable,
        /// then OnLevelWasLoaded on every behaviour (not for the first level).</summary>
        public static void LoadLevel(string name, bool first)
        {
            AsyncOperation op = PendingOp;
            PendingLevel = null;
            PendingOp = null;
            foreach (GameObject go in Objects.ToArray())
                if (!go.IsDestroyed && go.transform.parent == null && !go.KeepOnLoad) DestroyNow(go);
            ProcessDestroys();
            List<GameObject> roots = new List<GameObject>();
            string file = Player.SceneFile == null ? null : Player.SceneFile(name);
            // When the scene file is missing, this stub still destroys the unkept roots, records
            // the level name and goes on with an empty scene, unlike Unity, which logs an error
            // and loads nothing.
            if (file != null && File.Exists(file)) roots = PrefabReader.LoadScene(file);
            Application.FLoadedLevelName = name;
            Spawn(roots);
            // A one-parameter OnLevelWasLoaded gets its parameter type's default value here, 0 for
            // an int, unlike Unity, which passes the index of the loaded level.
            if (!first)
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (go.IsDestroyed || !go.FActive) continue;
                    foreach (Component c in go.Components.ToArray())
                        if (c is MonoBehaviour && c.Live) Send(c, "OnLevelWasLoaded");
                }
            }
            if (op != null) op.Done = true;
        }

        public static void Clear()
        {
            foreach (GameObject go in Objects)
            {
                foreach (Component c in go.Components) c.IsDestroyed = true;
                go.IsDestroyed = true;
            }
            Objects.Clear();
            DestroyQueue.Clear();
            PendingStart.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Now = 0;
            PendingLevel = null;
            PendingOp = null;
        }
    }
}
