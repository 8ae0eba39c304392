// Stand-in for Unity's Input (keys, mouse, axes, touches), fed by StandInPlayer, written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    // The keys that the game's code, the runner and the tests name.
    public enum KeyCode
    {
        Return, Escape, Space, Alpha2, Alpha3,
        A, B, C, D, E, F, H, I, K, L, M, Q, R, S, T, V, W, Y,
        UpArrow, DownArrow, RightArrow, LeftArrow, F5, F9, RightShift, LeftShift, RightControl, LeftControl,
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
        static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();
        internal static readonly bool[] _mouseWanted = new bool[3];
        static readonly bool[] _mouse = new bool[3], _mouseDown = new bool[3], _mouseUp = new bool[3];
        internal static float _pendingWheel;
        static float _wheel;

        // until the runner moves it, the pointer rests at the centre of the screen, where the edges scroll nothing
        static Vector3? _mousePosition;
        public static Vector3 mousePosition { get => _mousePosition ?? new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); internal set => _mousePosition = value; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKey(string name) => GetKey(StandInPlayer.ParseKey(name));
        public static bool GetKeyDown(string name) => GetKeyDown(StandInPlayer.ParseKey(name));
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && _mouse[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && _mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && _mouseUp[button];
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? _wheel : 0;

        // Start of a frame: the keys pressed for this frame go down, last frame's go up; mouse edges from the wanted state.
        internal static void BeginFrame()
        {
            var prev = _held;
            _held = new HashSet<KeyCode>(_pending);
            _pending.Clear();
            _down = new HashSet<KeyCode>(_held); _down.ExceptWith(prev);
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
            _pending.Clear(); _held.Clear(); _down.Clear(); _pendingWheel = _wheel = 0;
            for (int i = 0; i < 3; i++) _mouseWanted[i] = _mouse[i] = _mouseDown[i] = _mouseUp[i] = false;
            _mousePosition = null;
        }
    }
}
