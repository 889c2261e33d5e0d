// Stand-in for the Unity engine: Input (keys pressed by the start through Engine.PressKey, the start's one-finger touches; mouse held as state).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        // A key pressed through Engine.PressKey is down during the next frame and up the frame after.
        internal static void Press(KeyCode k) => queued.Add(k);
        // The start's finger (TouchScreen): its phase during the next frame, and the collider under it until it is lifted,
        // which is what Physics' rays hit.
        static Touch? next;
        internal static Collider under;
        internal static void Finger(Vector2 at, TouchPhase phase, Collider c) { next = new Touch { position = at, phase = phase, tapCount = 1 }; under = c; }
        internal static void BeginFrame()
        {
            up.Clear(); up.UnionWith(down);
            down.Clear(); down.UnionWith(queued); queued.Clear();
            up.ExceptWith(down);
            touchList.Clear();
            if (next.HasValue) touchList.Add(next.Value); else under = null;
            next = null;
        }
        internal static void Reset() { queued.Clear(); down.Clear(); up.Clear(); touchList.Clear(); next = null; under = null; mousePosition = Vector3.zero; }
    }
}
