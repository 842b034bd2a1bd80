// Stand-in for the Unity player's own loop (UnityEngine): the entry the host and the tests drive.
// Frame order: Starts, physics step, Update, Invokes and coroutines, LateUpdate, end of frame
// (destroys, pending level load), input cleared. Also the host's settings and a text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Where everything the game and the stand-ins print goes.</summary>
        public static TextWriter Out = Console.Out;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Level name to scene XML path (null, or a missing file: the level has no roots).</summary>
        public static Func<string, string> SceneFile;

        // Host settings (kept by Reset).
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static SystemLanguage Language = SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Exceptions the game threw inside messages, coroutines and Invokes (logged, as in Unity).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Destroys the whole world without callbacks and clears time, input, level and quit state.</summary>
        public static void Reset()
        {
            World.Clear();
            Physics.Reset();
            Time.frameCount = 0;
            Input.Clear();
            Input.FMouse = Vector3.zero;
            Application.FLoadedLevelName = "";
            QuitRequested = false;
            Resources.ClearCache();
            Exceptions.Clear();
        }

        /// <summary>Loads a level now, as Unity loads the first scene (no OnLevelWasLoaded).</summary>
        public static void LoadFirstLevel(string name)
        {
            World.LoadLevel(name, true);
        }

        public static void Frame()
        {
            Time.frameCount++;
            World.Now = Time.frameCount * Time.Step;
            World.RunStarts();
            Physics.Step();
            World.RunUpdate("Update");
            World.RunInvokes();
            World.RunCoroutines();
            World.RunUpdate("LateUpdate");
            World.ProcessDestroys();
            if (World.PendingLevel != null)
            {
                World.LoadLevel(World.PendingLevel, false);
                World.ProcessDestroys();
            }
            Input.Clear();
        }

        /// <summary>Ends the game as Unity's quit does: OnApplicationQuit to every enabled behaviour of an
        /// active object, then every object is destroyed with OnDisable/OnDestroy.</summary>
        public static void Shutdown()
        {
            foreach (GameObject go in World.Objects.ToArray())
                foreach (Component c in go.Components.ToArray())
                    if (c is MonoBehaviour && c.Live && !c.IsDestroyed) World.Send(c, "OnApplicationQuit");
            foreach (GameObject go in World.Objects.ToArray())
                if (!go.IsDestroyed && go.transform.parent == null) World.DestroyNow(go);
            World.ProcessDestroys();
        }

        /// <summary>Runs frames covering that much game time (stops early on Application.Quit).</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        // ---- input for the next frame

        /// <summary>A finger at screen pixel (x, y) (origin bottom left) for the next frame; each call
        /// adds a finger. Began also presses mouse button 0 there and Ended releases it, as Unity's
        /// touch-to-mouse emulation does.</summary>
        public static void Touch(float x, float y, TouchPhase phase = TouchPhase.Began)
        {
            Input.AddTouch(new Vector2(x, y), phase);
            if (phase == TouchPhase.Began) MouseDown(0, x, y);
            else if (phase == TouchPhase.Ended) MouseUp(0, x, y);
            else Input.FMouse = new Vector3(x, y, 0f);
        }

        /// <summary>Mouse button pressed at (x, y) in the next frame (GetMouseButtonDown and GetMouseButton).</summary>
        public static void MouseDown(int button, float x, float y)
        {
            Input.FMouse = new Vector3(x, y, 0f);
            Input.FButtonDown[button] = true;
            Input.FButtonHeld[button] = true;
        }

        public static void MouseUp(int button, float x, float y)
        {
            Input.FMouse = new Vector3(x, y, 0f);
            Input.FButtonUp[button] = true;
        }

        /// <summary>Key pressed in the next frame (GetKeyDown).</summary>
        public static void KeyDown(KeyCode key) { Input.FKeysDown.Add(key); }

        /// <summary>Value of Input.GetAxis(name) in the next frame (e.g. "Mouse X").</summary>
        public static void Axis(string name, float value) { Input.FAxes[name] = value; }

        // ---- text screen

        /// <summary>The active objects under path (found as GameObject.Find does; null: all roots),
        /// one per line, indented by depth, with world position and the state of known components.</summary>
        public static string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (path == null)
            {
                foreach (GameObject go in World.Objects.ToArray())
                    if (!go.IsDestroyed && go.transform.parent == null) ShowTree(sb, go, 0);
            }
            else
            {
                GameObject go = GameObject.Find(path);
                if (go == null) return "no active object '" + path + "'" + Environment.NewLine;
                ShowTree(sb, go, 0);
            }
            return sb.ToString();
        }

        static bool HasActive(GameObject go)
        {
            foreach (GameObject g in go.transform.Subtree()) if (g.FActive) return true;
            return false;
        }

        static void ShowTree(StringBuilder sb, GameObject go, int depth)
        {
            if (!HasActive(go)) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.FActive) sb.Append(" [inactive]");
            else
            {
                Vector3 p = go.transform.position;
                sb.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
                foreach (Component c in go.Components)
                {
                    string d = Describe(c);
                    if (d != null) sb.Append("  ").Append(d);
                }
            }
            sb.AppendLine();
            foreach (Transform t in go.transform.Children.ToArray()) ShowTree(sb, t.gameObject, depth + 1);
        }

        /// <summary>Scripts by type name with their ScreenState; of the engine's, a playing Animation.</summary>
        static string Describe(Component c)
        {
            if (c.IsDestroyed || c is Transform) return null;
            Animation a = c as Animation;
            if (a != null) return a.isPlaying ? "Animation(" + a.PlayingName + ")" : null;
            if (c.GetType().Assembly == typeof(Player).Assembly) return null;
            string state = c.ScreenState;
            string name = c.GetType().Name;
            if (c is Behaviour && !((Behaviour)c).enabled) state = state == null ? "disabled" : state + ", disabled";
            return string.IsNullOrEmpty(state) ? name : name + "(" + state + ")";
        }
    }
}
