// Stand-in for the Unity engine's Input: mouse, touches and keys, set by the player's commands.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Set calls record held state and per-frame down and up flags; EndFrame clears only those
    /// flags and the scroll, so holds last until released.
    /// </summary>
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

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly bool[] _buttons = new bool[3];
        static readonly bool[] _down = new bool[3];
        static readonly bool[] _up = new bool[3];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        static readonly List<Touch> _touches = new List<Touch>();
        static float _scroll;

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }
        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static int touchCount { get { return _touches.Count; } }
        public static bool anyKey { get { return _keys.Count > 0 || _buttons[0] || _buttons[1] || _buttons[2]; } }
        public static bool anyKeyDown { get { return _keysDown.Count > 0 || _down[0] || _down[1] || _down[2]; } }
        /// <summary>
        /// Always zero here, whereas Unity reports the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) _buttons[i] = _down[i] = _up[i] = false;
            _keys.Clear(); _keysDown.Clear(); _keysUp.Clear(); _touches.Clear();
            _scroll = 0f;
            mousePosition = Vector3.zero;
            multiTouchEnabled = false;
        }

        // ---- the host sets the input for the next frame ----

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (_buttons[button] == pressed) return;
            _buttons[button] = pressed;
            if (pressed) _down[button] = true; else _up[button] = true;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { if (_keys.Add(key)) _keysDown.Add(key); }
            else if (_keys.Remove(key)) _keysUp.Add(key);
        }

        public static void SetScroll(float delta) { _scroll = delta; }

        public static void SetTouches(params Touch[] touches) { _touches.Clear(); _touches.AddRange(touches); }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) _down[i] = _up[i] = false;
            _keysDown.Clear(); _keysUp.Clear();
            _scroll = 0f;
        }

        // ---- what scripts read ----

        public static bool GetMouseButton(int button) { return _buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return _down[button]; }
        public static bool GetMouseButtonUp(int button) { return _up[button]; }
        public static Touch GetTouch(int index) { return _touches[index]; }
        /// <summary>
        /// KeyCode.Mouse0 to Mouse2 never read as held here, since buttons sit in their own arrays;
        /// in Unity they follow the mouse buttons.
        /// </summary>
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }
        /// <summary>
        /// An unknown name gives false here, while Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { KeyCode k; return TryKey(name, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { KeyCode k; return TryKey(name, out k) && GetKeyUp(k); }

        static bool TryKey(string name, out KeyCode key)
        {
            return System.Enum.TryParse(name.Replace(" ", ""), true, out key);
        }

        public static bool GetButton(string buttonName) { return ButtonIndex(buttonName) >= 0 && _buttons[ButtonIndex(buttonName)]; }
        public static bool GetButtonDown(string buttonName) { return ButtonIndex(buttonName) >= 0 && _down[ButtonIndex(buttonName)]; }
        public static bool GetButtonUp(string buttonName) { return ButtonIndex(buttonName) >= 0 && _up[ButtonIndex(buttonName)]; }

        static int ButtonIndex(string name)
        {
            switch (name) { case "Fire1": return 0; case "Fire2": return 1; case "Fire3": return 2; default: return -1; }
        }

        /// <summary>
        /// Unity throws for an axis not set up; here any name but Mouse ScrollWheel reads 0.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? _scroll : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }
}
