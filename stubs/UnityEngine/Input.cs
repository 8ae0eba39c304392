// Stand-in for Unity's Input (keys, mouse, axes, touches), fed by StandInPlayer, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        internal static readonly bool[] _mouseWanted = new bool[3];
        static readonly bool[] _mouse = new bool[3], _mouseDown = new bool[3], _mouseUp = new bool[3];
        internal static float _pendingWheel;
        static float _wheel;

        // until the runner moves it, the pointer rests at the centre of the screen, where the edges scroll nothing
        static Vector3? _mousePosition;
        public static Vector3 mousePosition { get => _mousePosition ?? new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); internal set => _mousePosition = value; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? _mouse[key - KeyCode.Mouse0] : _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? _mouseDown[key - KeyCode.Mouse0] : _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? _mouseUp[key - KeyCode.Mouse0] : _up.Contains(key);
        public static bool GetKey(string name) => GetKey(ParseKey(name));
        public static bool GetKeyDown(string name) => GetKeyDown(ParseKey(name));
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && _mouse[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && _mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && _mouseUp[button];
        public static float GetAxis(string axis)
        {
            switch (axis)
            {
                case "Mouse ScrollWheel": return _wheel;
                case "Horizontal": return (_held.Contains(KeyCode.RightArrow) || _held.Contains(KeyCode.D) ? 1 : 0) - (_held.Contains(KeyCode.LeftArrow) || _held.Contains(KeyCode.A) ? 1 : 0);
                case "Vertical": return (_held.Contains(KeyCode.UpArrow) || _held.Contains(KeyCode.W) ? 1 : 0) - (_held.Contains(KeyCode.DownArrow) || _held.Contains(KeyCode.S) ? 1 : 0);
                default: return 0;
            }
        }

        internal static KeyCode ParseKey(string name)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name.ToLowerInvariant())
            {
                case "enter": case "return": return KeyCode.Return;
                case "esc": case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        // Start of a frame: the keys pressed for this frame go down, last frame's go up; mouse edges from the wanted state.
        internal static void BeginFrame()
        {
            var prev = _held;
            _held = new HashSet<KeyCode>(_pending);
            _pending.Clear();
            _down = new HashSet<KeyCode>(_held); _down.ExceptWith(prev);
            _up = new HashSet<KeyCode>(prev); _up.ExceptWith(_held);
            for (int i = 0; i < 3; i++)
            {
                _mouseDown[i] = _mouseWanted[i] && !_mouse[i];
                _mouseUp[i] = !_mouseWanted[i] && _mouse[i];
                _mouse[i] = _mouseWanted[i];
            }
            _wheel = _pendingWheel;
            _pendingWheel = 0;
        }

        internal static void Reset()
        {
            _pending.Clear(); _held.Clear(); _down.Clear(); _up.Clear(); _pendingWheel = _wheel = 0;
            for (int i = 0; i < 3; i++) _mouseWanted[i] = _mouse[i] = _mouseDown[i] = _mouseUp[i] = false;
            _mousePosition = null;
        }
    }
}
