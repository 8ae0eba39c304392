// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility, RectOffset): draws nothing, records what it was given, written for this project.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's immediate-mode GUI without drawing anything. Labels, buttons, toggles and
    /// window titles go into GUI._lines as text with tags stripped. A button or toggle whose
    /// caption equals GUI._click reports one click and clears _click. GUILayout calls first size
    /// their content with GUIStyle.CalcSize so that GetLastRect has a rect.
    /// </summary>
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum FontStyle { Bold }
    public enum ScaleMode { ScaleAndCrop, ScaleToFit }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent(string text) { this.text = text ?? ""; }
        public static GUIContent none => new GUIContent("");
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public Vector2 contentOffset { get; set; }

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; contentOffset = other.contentOffset;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive);
            margin = Copy(other.margin); padding = Copy(other.padding);
        }
        static GUIStyleState Copy(GUIStyleState s) => new GUIStyleState { background = s.background, textColor = s.textColor };
        static RectOffset Copy(RectOffset r) => new RectOffset(r.left, r.right, r.top, r.bottom);

        // Rough metrics without a font: a character is 0.6 of the font size wide, a line 1.3 high.
        public Vector2 CalcSize(GUIContent content)
        {
            var lines = GUI.StripTags(content?.text).Split('\n');
            float size = fontSize > 0 ? fontSize : 13;
            return new Vector2(lines.Max(l => l.Length) * size * 0.6f + padding.horizontal, lines.Length * size * 1.3f + padding.vertical);
        }
    }

    public class GUISkin : Object, System.Collections.IEnumerable
    {
        public GUIStyle label { get; set; } = new GUIStyle { wordWrap = true };
        public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
        public System.Collections.IEnumerator GetEnumerator() => new[] { label, button }.GetEnumerator();
    }

    public sealed class GUILayoutOption
    {
        internal readonly bool _width; internal readonly float _value;
        internal GUILayoutOption(bool width, float value) { _width = width; _value = value; }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
    }

    public static class GUILayoutUtility
    {
        internal static Rect _last = new Rect(0, 0, 100, 20);
        /// <summary>
        /// GetLastRect here always has its corner at 0,0, where Unity's gives the place the control
        /// was laid out.
        /// </summary>
        public static Rect GetLastRect() => _last;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin _skin;
        public static GUISkin skin { get => _skin ?? (_skin = new GUISkin { name = "Default" }); set => _skin = value; }
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        internal static readonly List<string> _lines = new List<string>();
        internal static string _click;

        internal static string StripTags(string s) => Regex.Replace(s ?? "", "<[^>]*>", "");
        internal static void Record(string s) { s = StripTags(s).Trim(); if (s.Length > 0) _lines.Add(s); }
        // True once, in the frame where the runner clicked this caption, while GUI.enabled.
        internal static bool Btn(string caption)
        {
            caption = StripTags(caption).Trim();
            Record("[" + caption + "]");
            if (_click == null || !enabled || caption != _click) return false;
            _click = null;
            return true;
        }
        internal static bool Tgl(bool value, string caption)
        {
            caption = StripTags(caption).Trim();
            Record((value ? "[x] " : "[ ] ") + caption);
            if (_click == null || !enabled || caption != _click) return value;
            _click = null;
            return !value;
        }

        public static void Label(Rect position, string text) => Record(text);
        public static void Label(Rect position, string text, GUIStyle style) => Record(text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Record(content?.text);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Btn(content?.text);
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// DrawTexture draws nothing here, where Unity draws the texture.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        /// <summary>
        /// Records a title line, calls the window function at once and returns the rect unchanged,
        /// where Unity returns the rect as moved by any drag of the window.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Record("== " + text + " =="); func?.Invoke(id); return clientRect; }
        public static void FocusWindow(int windowID) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption(true, w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption(false, h);
        /// <summary>
        /// MaxWidth and MaxHeight build the same options as Width and Height here, so they fix the
        /// size instead of only capping it as in Unity.
        /// </summary>
        public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption(true, w);
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption(false, h);

        // The last laid-out rect, for GUILayoutUtility.GetLastRect: the content's size unless an option fixes it.
        static void Last(GUILayoutOption[] options, string text, GUIStyle style)
        {
            var size = (style ?? GUI.skin.label).CalcSize(new GUIContent(text));
            var r = new Rect(0, 0, size.x, size.y);
            foreach (var o in options ?? new GUILayoutOption[0])
                if (o._width) r.width = o._value; else r.height = o._value;
            GUILayoutUtility._last = r;
        }

        public static void Label(string text, params GUILayoutOption[] options) { Last(options, text, null); GUI.Record(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Last(options, text, style); GUI.Record(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { Last(options, text, GUI.skin.button); return GUI.Btn(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { Last(options, text, style); return GUI.Btn(text); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Button(content?.text, style, options);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { Last(options, text, null); return GUI.Tgl(value, text); }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        /// <summary>
        /// Groups, spaces and areas do nothing in this stub, unlike Unity, which places controls by
        /// them.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        /// <summary>
        /// Returns the position passed in, where Unity returns it as changed by the user's
        /// scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
    }
}
