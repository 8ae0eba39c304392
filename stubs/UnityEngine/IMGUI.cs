// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility, RectOffset): draws nothing, records what it was given, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
    public enum TextClipping { Overflow, Clip }
    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, DragUpdated, DragPerform, DragExited, Ignore, Used, ValidateCommand, ExecuteCommand, ContextClick = 16 }

    public class Event
    {
        public static Event current { get; internal set; } = new Event();
        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public KeyCode keyCode { get; set; }
        public int button { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public Vector2 delta { get; set; }
        public char character { get; set; }
        public void Use() => type = EventType.Used;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        public Rect Add(Rect r) => new Rect(r.x - left, r.y - top, r.width + horizontal, r.height + vertical);
        public Rect Remove(Rect r) => new Rect(r.x + left, r.y + top, r.width - horizontal, r.height - vertical);
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) : this(text) { this.image = image; }
        public GUIContent(string text, string tooltip) : this(text) { this.tooltip = tooltip; }
        public GUIContent(Texture image, string tooltip) : this(image) { this.tooltip = tooltip; }
        public GUIContent(string text, Texture image, string tooltip) : this(text, image) { this.tooltip = tooltip; }
        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
        public static GUIContent none => new GUIContent("");
        public override string ToString() => text;
    }

    public class GUIStyle
    {
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public ImagePosition imagePosition { get; set; }
        public TextClipping clipping { get; set; }
        public Vector2 contentOffset { get; set; }
        public float lineHeight => (fontSize > 0 ? fontSize : 13) * 1.3f;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; imagePosition = other.imagePosition; clipping = other.clipping; contentOffset = other.contentOffset;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
            border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
        }
        static GUIStyleState Copy(GUIStyleState s) => new GUIStyleState { background = s.background, textColor = s.textColor };
        static RectOffset Copy(RectOffset r) => new RectOffset(r.left, r.right, r.top, r.bottom);
        public static implicit operator GUIStyle(string name) => GUI.skin.GetStyle(name);
        public static GUIStyle none => new GUIStyle();

        // Rough text metrics: there is no font here, so a character is 0.6 of the font size wide.
        public Vector2 CalcSize(GUIContent content)
        {
            var lines = (GUI.StripTags(content?.text ?? "")).Split('\n');
            float size = fontSize > 0 ? fontSize : 13;
            float w = lines.Max(l => l.Length) * size * 0.6f, h = lines.Length * lineHeight;
            if (content?.image != null) { w += content.image.width; h = Math.Max(h, content.image.height); }
            return new Vector2(fixedWidth > 0 ? fixedWidth : w + padding.horizontal, fixedHeight > 0 ? fixedHeight : h + padding.vertical);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            var s = CalcSize(content);
            return wordWrap && width > 0 ? (float)Math.Ceiling(s.x / width) * lineHeight + padding.vertical : s.y;
        }
        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth) { minWidth = maxWidth = CalcSize(content).x; }
    }

    public class GUISkin : Object, System.Collections.IEnumerable
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle verticalSlider { get; set; } = new GUIStyle();
        public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle scrollView { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
        GUIStyle[] Styles => new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView }.Concat(customStyles).ToArray();
        public System.Collections.IEnumerator GetEnumerator() => Styles.GetEnumerator();
        public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? new GUIStyle { name = styleName };
        public GUIStyle FindStyle(string styleName)
        {
            foreach (var s in Styles)
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string _kind; internal readonly float _value;
        internal GUILayoutOption(string kind, float value) { _kind = kind; _value = value; }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static int GetControlID(FocusType focus) => 0;
        public static Vector2 ScreenToGUIPoint(Vector2 p) => p;
        public static Vector2 GUIToScreenPoint(Vector2 p) => p;
        public static void ExitGUI() { }
    }
    public enum FocusType { Native, Keyboard, Passive }

    public static class GUILayoutUtility
    {
        internal static Rect _last = new Rect(0, 0, 100, 20);
        public static Rect GetLastRect() => _last;
        public static Rect GetRect(float width, float height) => _last = new Rect(0, 0, width, height);
        public static Rect GetRect(GUIContent content, GUIStyle style) => _last = new Rect(Vector2.zero, (style ?? GUI.skin.label).CalcSize(content));
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options) => GetRect(width, height);
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin _skin;
        public static GUISkin skin { get => _skin ?? (_skin = new GUISkin { name = "Default" }); set => _skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static string tooltip { get; set; } = "";
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        internal static readonly List<string> _lines = new List<string>();
        internal static string _click;

        internal static string StripTags(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]*>", "");
        internal static void Record(string s) { s = StripTags(s).Trim(); if (s.Length > 0) _lines.Add(s); }
        // True once in the frame where the runner clicked this caption, and only while GUI.enabled.
        internal static bool Clicked(string caption)
        {
            if (_click == null || !enabled || StripTags(caption).Trim() != _click) return false;
            _click = null;
            changed = true;
            return true;
        }

        public static void Label(Rect position, string text) => Record(text);
        public static void Label(Rect position, string text, GUIStyle style) => Record(text);
        public static void Label(Rect position, GUIContent content) => Record(content?.text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Record(content?.text);
        public static void Label(Rect position, Texture image) { }
        public static void Label(Rect position, Texture image, GUIStyle style) { }
        public static void Box(Rect position, string text) => Record(text);
        public static void Box(Rect position, string text, GUIStyle style) => Record(text);
        public static void Box(Rect position, GUIContent content) => Record(content?.text);
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Record(content?.text);
        public static void Box(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) => Btn(text);
        public static bool Button(Rect position, string text, GUIStyle style) => Btn(text);
        public static bool Button(Rect position, GUIContent content) => Btn(content?.text);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Btn(content?.text);
        public static bool Button(Rect position, Texture image) => Btn("");
        public static bool Button(Rect position, Texture image, GUIStyle style) => Btn("");
        internal static bool Btn(string caption) { Record("[" + StripTags(caption).Trim() + "]"); return Clicked(caption ?? ""); }
        internal static bool Tgl(bool value, string caption)
        {
            Record((value ? "[x] " : "[ ] ") + StripTags(caption).Trim());
            return Clicked(caption ?? "") ? !value : value;
        }
        public static bool Toggle(Rect position, bool value, string text) => Tgl(value, text);
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Tgl(value, text);
        public static bool Toggle(Rect position, bool value, GUIContent content) => Tgl(value, content?.text);
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) => Tgl(value, content?.text);
        public static string TextField(Rect position, string text) { Record(text); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Record(text); return text; }
        public static string TextField(Rect position, string text, int maxLength) { Record(text); return text; }
        public static string TextArea(Rect position, string text) { Record(text); return text; }
        public static float HorizontalSlider(Rect position, float value, float left, float right) => value;
        public static float VerticalSlider(Rect position, float value, float top, float bottom) => value;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static void BeginGroup(Rect position) { }
        public static void BeginGroup(Rect position, GUIStyle style) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Record("== " + text + " =="); func?.Invoke(id); return clientRect; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => Window(id, clientRect, func, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => Window(id, clientRect, func, content?.text);
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusWindow(int windowID) { }
        public static void BringWindowToFront(int windowID) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => "";
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption("Width", w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption("Height", h);
        public static GUILayoutOption MinWidth(float w) => new GUILayoutOption("MinWidth", w);
        public static GUILayoutOption MinHeight(float h) => new GUILayoutOption("MinHeight", h);
        public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption("MaxWidth", w);
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption("MaxHeight", h);
        public static GUILayoutOption ExpandWidth(bool e) => new GUILayoutOption("ExpandWidth", e ? 1 : 0);
        public static GUILayoutOption ExpandHeight(bool e) => new GUILayoutOption("ExpandHeight", e ? 1 : 0);

        static void Last(GUILayoutOption[] options, string text, GUIStyle style)
        {
            var r = new Rect(Vector2.zero, (style ?? GUI.skin.label).CalcSize(new GUIContent(text)));
            foreach (var o in options ?? new GUILayoutOption[0])
            {
                if (o._kind == "Width") r.width = o._value;
                if (o._kind == "Height") r.height = o._value;
            }
            GUILayoutUtility._last = r;
        }

        public static void Label(string text, params GUILayoutOption[] options) { Last(options, text, null); GUI.Record(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Last(options, text, style); GUI.Record(text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) => Label(content?.text, options);
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Label(content?.text, style, options);
        public static void Label(Texture image, params GUILayoutOption[] options) => Last(options, "", null);
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) => Last(options, "", style);
        public static void Box(string text, params GUILayoutOption[] options) => Label(text, options);
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text, style, options);
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Label(content?.text, style, options);
        public static bool Button(string text, params GUILayoutOption[] options) { Last(options, text, GUI.skin.button); return GUI.Btn(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { Last(options, text, style); return GUI.Btn(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => Button(content?.text, options);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Button(content?.text, style, options);
        public static bool Button(Texture image, params GUILayoutOption[] options) => Button("", options);
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => Button("", style, options);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { Last(options, text, null); return GUI.Tgl(value, text); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { Last(options, text, style); return GUI.Tgl(value, text); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => Toggle(value, content?.text, options);
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Toggle(value, content?.text, style, options);
        public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record(text); return text; }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { GUI.Record(text); return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Record(text); return text; }
        public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record(text);
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record(text);
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, string text) => GUI.Record(text);
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) => GUI.Record(text);
        public static void BeginArea(Rect screenRect, Texture image) { }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) => GUI.Record(content?.text);
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, content?.text);
    }

    public struct Matrix4x4
    {
        public float m00, m11, m22, m33, m03, m13, m23;
        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1, m03 = pos.x, m13 = pos.y, m23 = pos.z };
        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(m00 * p.x + m03, m11 * p.y + m13, m22 * p.z + m23);
    }
}
