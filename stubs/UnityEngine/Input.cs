// Stand-in for the Unity engine's Input and KeyCode (UnityEngine).
// Injection (for the player and tests) takes effect in the next Engine.Frame():
//   PressKey(k): down and held in the next frame, up in the one after; SetKey(k, held): hold or release from the next frame;
//   SetMousePosition(x, y): screen pixels, origin bottom-left; Click(button): like PressKey(Mouse0 + button);
//   Scroll(amount): "Mouse ScrollWheel" axis for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Semicolon = 59, Equals = 61,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        /// <summary>
        /// Keys change only through the injection calls below; no keyboard or mouse is read.
        /// </summary>
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly List<(int frame, Action act)> queue = new List<(int, Action)>();
        static Vector3 mouse;
        static float scroll;
        public static Vector3 mousePosition => mouse;
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => released.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// Only the scroll-wheel axis has a value; Unity's other axes, such as Horizontal or Mouse
        /// X, always read 0 here.
        /// </summary>
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? scroll : 0f;

        static void Later(int frames, Action a) => queue.Add((Time.frameCount + frames, a));
        public static void PressKey(KeyCode k) { SetKey(k, true); Later(2, () => { if (held.Remove(k)) released.Add(k); }); }
        public static void SetKey(KeyCode k, bool hold) => Later(1, () => { if (hold ? held.Add(k) : held.Remove(k)) (hold ? down : released).Add(k); });
        public static void SetMousePosition(float x, float y) => Later(1, () => mouse = new Vector3(x, y, 0f));
        public static void Click(int button = 0) => PressKey(KeyCode.Mouse0 + button);
        public static void Scroll(float amount) => Later(1, () => scroll += amount);

        internal static void BeginFrame()
        {
            down.Clear(); released.Clear(); scroll = 0f;
            var now = queue.FindAll(q => q.frame <= Time.frameCount);
            queue.RemoveAll(q => q.frame <= Time.frameCount);
            foreach (var q in now) q.act();
        }
        internal static void Reset() { held.Clear(); down.Clear(); released.Clear(); queue.Clear(); scroll = 0f; mouse = Vector3.zero; }
    }
}
