// Stand-in for the Unity player's frame loop: the runner and tests drive frames, input and the IMGUI screen through it, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        /// <summary>Texts that other stand-ins (NGUI labels) add to the screen listing; each source is asked once per ScreenLines call.</summary>
        public static readonly List<Func<IEnumerable<string>>> TextSources = new List<Func<IEnumerable<string>>>();
        /// <summary>Raised with the level's name when Application.LoadLevel or LoadLevelAdditive has been carried out.</summary>
        public static event Action<string> LevelLoaded;
        /// <summary>Raised each frame after the input update, before Start/Update: other stand-ins (NGUI's UICamera) process the pointer here.</summary>
        public static event Action FrameStarted;
        static List<string> _screen = new List<string>();

        public static bool QuitRequested => Application._quit;
        public static GameObject PointedObject { get; private set; }

        /// <summary>A key from its KeyCode name, a letter or a digit, as the runner and Input.GetKey(string) name it; an unknown name throws.</summary>
        public static KeyCode ParseKey(string name) => Enum.Parse<KeyCode>(name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name, true);
        public static void PressKeys(params KeyCode[] keys) { foreach (var k in keys) Input._pending.Add(k); }
        public static void SetMouseButton(int button, bool down) => Input._mouseWanted[button] = down;
        public static void Wheel(float delta) => Input._pendingWheel += delta;
        public static void SetMousePosition(Vector3 screenPosition) { PointedObject = null; Input.mousePosition = screenPosition; }
        public static void PointAt(GameObject go)
        {
            PointedObject = go;
            if (go != null) Input.mousePosition = ScreenPoint(go);
        }
        // Where the object is drawn: through a camera that draws its layer, the main one drawing what no other does.
        static Vector3 ScreenPoint(GameObject go)
        {
            var cam = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c != Camera.main && (c.cullingMask & (1 << go.layer)) != 0) ?? Camera.main;
            return cam.WorldToScreenPoint(go.transform.position);
        }
        public static void ClickCaption(string caption) => _pendingClick = GUI.StripTags(caption).Trim();
        static string _pendingClick;
        internal static void RaiseLevelLoaded(string name) => LevelLoaded?.Invoke(name);

        public static void RunFrame()
        {
            // what a runner's message between frames destroyed goes at the end of the frame that message stands for
            Scene.FlushDestroys();
            Time.Advance();
            Input.BeginFrame();
            if (PointedObject) Input.mousePosition = ScreenPoint(PointedObject);
            // as in Unity, what the pointer's handling adds first updates in the next frame
            var list = Scene.Behaviours.ToList();
            try { FrameStarted?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var mb in list)
                if (mb._live && !mb._started && mb.Alive) { mb._started = true; Scene.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
            // frame, following its fixed timestep.
            foreach (var mb in list)
                if (mb._live && mb._started && mb.Alive) Scene.Call(mb, "FixedUpdate");
            foreach (var mb in list)
                if (mb._live && mb._started && mb.Alive) Scene.Call(mb, "Update");
            Coroutine.Resume(false);
            foreach (var mb in list)
                if (mb._live && mb._started && mb.Alive) Scene.Call(mb, "LateUpdate");
            GUI._lines.Clear();
            GUI._click = _pendingClick;
            _pendingClick = null;
            // OnGUI runs once a frame here. Unity calls it several times per frame, once for each
            // GUI event such as layout and repaint.
            foreach (var mb in Scene.Behaviours.ToList())
                if (mb._live && mb.Alive) Scene.Call(mb, "OnGUI");
            GUI._click = null;
            _screen = GUI._lines.ToList();
            Coroutine.Resume(true);
            Scene.FlushDestroys();
            Application.FinishLoad();
        }

        /// <summary>What the last frame showed: IMGUI texts and [buttons], then the text of every active uGUI Text and of the registered sources.</summary>
        public static List<string> ScreenLines()
        {
            var res = _screen.ToList();
            foreach (var t in Object.FindObjectsOfType<UI.Text>()) if (t.isActiveAndEnabled && !string.IsNullOrWhiteSpace(t.text)) res.Add(GUI.StripTags(t.text).Trim());
            foreach (var src in TextSources) res.AddRange(src().Where(s => !string.IsNullOrWhiteSpace(s)));
            return res;
        }

        // Destroys every object and clears the state, the random numbers included, so that each test starts alike.
        public static void Reset()
        {
            Scene.Clear();
            Coroutine.Running.Clear();
            Application.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.DeleteAll();
            Random._rng = new System.Random(0);
            Screen.SetResolution(1280, 720, false);
            GUI.skin = null; GUI.enabled = true;
            GUI._lines.Clear();
            _screen.Clear();
            _pendingClick = null;
            PointedObject = null;
            LevelLoaded = null;
        }
    }
}
