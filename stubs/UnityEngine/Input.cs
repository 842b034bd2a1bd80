// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (UnityEngine): the state is set for one
// frame by the host or a test through Player (Touch, MouseDown, MouseUp, KeyDown, Axis) and cleared at
// the end of that frame; the mouse position stays where it was.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly List<Touch> FTouches = new List<Touch>();
        internal static Vector3 FMouse;
        internal static readonly bool[] FButtonDown = new bool[3], FButtonUp = new bool[3], FButtonHeld = new bool[3];
        internal static readonly HashSet<KeyCode> FKeysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> FAxes = new Dictionary<string, float>();

        internal static void AddTouch(Vector2 pos, TouchPhase phase)
        {
            // deltaPosition is always zero and fingerId is the touch's index in this frame's list,
            // unlike Unity, which reports each finger's own id and movement.
            FTouches.Add(new Touch { fingerId = FTouches.Count, position = pos, phase = phase, tapCount = 1, deltaTime = Time.deltaTime });
        }

        internal static void Clear()
        {
            FTouches.Clear();
            for (int i = 0; i < 3; i++) FButtonDown[i] = FButtonUp[i] = FButtonHeld[i] = false;
            FKeysDown.Clear();
            FAxes.Clear();
        }

        public static Touch[] touches { get { return FTouches.ToArray(); } }
        public static int touchCount { get { return FTouches.Count; } }

        public static Vector3 mousePosition { get { return FMouse; } }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && FButtonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && FButtonUp[button]; }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && FButtonHeld[button]; }

        public static bool GetKeyDown(KeyCode key) { return FKeysDown.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis name that was not set this frame reads as 0, unlike Unity, which throws for
            // an axis that is not set up.
            return FAxes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
