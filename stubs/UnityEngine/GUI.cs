// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI (GUI, GUILayout, styles, skins, events) and GUIText/GUITexture; nothing is drawn and no button is ever pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Measures text with a fixed formula, resolves styles from a skin by name, and keeps simple
    /// static state for colors, groups, focus and the last layout rect, while every input widget
    /// hands back the value it was given.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
    public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
    public enum TextClipping { Overflow = 0, Clip = 1 }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
    }

    public sealed class Event
    {
        static Event s_Current = new Event(EventType.Ignore);

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
        /// <summary>
        /// Always empty here, unlike Unity, where ValidateCommand and ExecuteCommand events carry
        /// the name of the command being sent.
        /// </summary>
        public string commandName { get { return ""; } }

        public Event() { }
        public Event(EventType type) { this.type = type; }

        /// <summary>
        /// Getting this never gives null here, and setting null stores a fresh Ignore event, unlike
        /// Unity, where Event.current is null outside GUI event processing.
        /// </summary>
        public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(EventType.Ignore); } }
        public void Use() { type = EventType.Used; }
    }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public sealed class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    [Serializable]
    public sealed class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();
        public RectOffset border = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText;
        public TextClipping clipping;
        public ImagePosition imagePosition;
        public Vector2 contentOffset;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth = true;
        public bool stretchHeight;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            overflow = new RectOffset(other.overflow.left, other.overflow.right, other.overflow.top, other.overflow.bottom);
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition;
            contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
        }
        public GUIStyle(string name) { this.name = name; }

        static GUIStyleState Copy(GUIStyleState s)
        {
            GUIStyleState r = new GUIStyleState();
            r.background = s.background;
            r.textColor = s.textColor;
            return r;
        }

        public static GUIStyle none { get { return new GUIStyle("none"); } }

        public float lineHeight { get { return Size() * 1.2f; } }

        float Size() { return fontSize > 0 ? fontSize : 14f; }

        // Text is measured as if every character were half as wide as the font is tall.
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content != null && content.text != null ? content.text : "";
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * Size() * 0.5f + padding.horizontal, lines.Length * lineHeight + padding.vertical);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            Vector2 s = CalcSize(content);
            if (!wordWrap || width <= 0f || s.x <= width) return s.y;
            return s.y * Mathf.Ceil((s.x - padding.horizontal) / Math.Max(1f, width - padding.horizontal));
        }
        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            minWidth = maxWidth = CalcSize(content).x;
        }
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }

        public static implicit operator GUIStyle(string str)
        {
            GUISkin skin = GUI.skin;
            return skin != null ? skin.GetStyle(str) : new GUIStyle(str);
        }
    }

    public sealed class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent() { text = ""; tooltip = ""; }
        public GUIContent(string text) { this.text = text; tooltip = ""; }
        public GUIContent(Texture image) { text = ""; this.image = image; tooltip = ""; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; tooltip = ""; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }

        public static GUIContent none { get { return new GUIContent(""); } }
    }

    public sealed class GUISettings
    {
        public bool doubleClickSelectsWord = true;
        public bool tripleClickSelectsLine = true;
        public Color cursorColor = Color.white;
        public float cursorFlashSpeed = -1f;
        public Color selectionColor = new Color(0.5f, 0.5f, 1f);
    }

    public sealed class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> m_Custom = new Dictionary<string, GUIStyle>();

        public Font font;
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle textField = new GUIStyle("textfield");
        public GUIStyle textArea = new GUIStyle("textarea");
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle toggle = new GUIStyle("toggle");
        public GUIStyle window = new GUIStyle("window");
        public GUIStyle horizontalSlider = new GUIStyle("horizontalslider");
        public GUIStyle horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
        public GUIStyle verticalSlider = new GUIStyle("verticalslider");
        public GUIStyle verticalSliderThumb = new GUIStyle("verticalsliderthumb");
        public GUIStyle horizontalScrollbar = new GUIStyle("horizontalscrollbar");
        public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
        public GUIStyle scrollView = new GUIStyle("scrollview");
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUISettings settings = new GUISettings();

        public GUISkin() { m_Name = "GameSkin"; }

        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null) return null;
            // Only these eight built-in names are matched ignoring case, so names such as
            // "horizontalslider" or "verticalscrollbar" give null here even though the skin holds
            // those styles; custom names are also compared case-sensitively below, whereas Unity
            // looks up every style in a skin ignoring case.
            switch (styleName.ToLowerInvariant())
            {
                case "box": return box;
                case "label": return label;
                case "textfield": return textField;
                case "textarea": return textArea;
                case "button": return button;
                case "toggle": return toggle;
                case "window": return window;
                case "scrollview": return scrollView;
            }
            foreach (GUIStyle s in customStyles) if (s != null && s.name == styleName) return s;
            GUIStyle c;
            return m_Custom.TryGetValue(styleName, out c) ? c : null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            // The missing style is created and remembered, so the warning appears once and later
            // FindStyle calls for that name return it instead of null; in Unity an unknown name
            // keeps failing and GetStyle hands back the skin's error style.
            s = new GUIStyle(styleName);
            m_Custom[styleName] = s;
            return s;
        }
    }

    public static class GUI
    {
        static GUISkin s_Skin;
        static readonly Stack<Vector2> s_Areas = new Stack<Vector2>();
        static string s_NextControlName;
        static string s_Focused = "";

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static string tooltip = "";

        public static GUISkin skin
        {
            get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; }
            set { s_Skin = value; }
        }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, Texture image) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, Texture image, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, Texture image) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, Texture image, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
        public static bool RepeatButton(Rect position, string text) { return false; }
        public static bool RepeatButton(Rect position, Texture image) { return false; }
        public static bool RepeatButton(Rect position, GUIContent content) { return false; }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return false; }
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return false; }
        public static string TextField(Rect position, string text) { Named(); return text; }
        public static string TextField(Rect position, string text, int maxLength) { Named(); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Named(); return text; }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { Named(); return text; }
        public static string PasswordField(Rect position, string password, char maskChar) { Named(); return password; }
        public static string TextArea(Rect position, string text) { Named(); return text; }
        public static string TextArea(Rect position, string text, GUIStyle style) { Named(); return text; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
        public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return value; }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return value; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void EndScrollView(bool handleScrollWheel) { }
        /// <summary>
        /// The pushed position is never read, so controls drawn inside a group are not offset or
        /// clipped by it, unlike Unity, where group coordinates are relative to the group's rect.
        /// </summary>
        public static void BeginGroup(Rect position) { s_Areas.Push(position.position); }
        public static void BeginGroup(Rect position, GUIStyle style) { s_Areas.Push(position.position); }
        public static void EndGroup() { if (s_Areas.Count > 0) s_Areas.Pop(); }
        /// <summary>
        /// The window function is never called, so nothing drawn inside a window runs, unlike
        /// Unity, which calls func with the window id to draw its contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text) { return clientRect; }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusControl(string name) { s_Focused = name ?? ""; }
        public static void SetNextControlName(string name) { s_NextControlName = name; }
        public static string GetNameOfFocusedControl() { return s_Focused; }

        public delegate void WindowFunction(int id);

        static void Named() { s_NextControlName = null; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly float m_Value;
        internal GUILayoutOption(string kind, float value) { m_Kind = kind; m_Value = value; }
    }

    public static class GUILayout
    {
        static Rect s_LastRect;
        static int s_Depth;

        internal static void ResetState() { s_Depth = 0; s_LastRect = new Rect(); }

        static void Item(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Vector2 size = (style ?? GUI.skin.label).CalcSize(content);
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o.m_Kind == "Width" || (o.m_Kind == "MaxWidth" && size.x > o.m_Value) || (o.m_Kind == "MinWidth" && size.x < o.m_Value)) size.x = o.m_Value;
                    if (o.m_Kind == "Height" || (o.m_Kind == "MaxHeight" && size.y > o.m_Value) || (o.m_Kind == "MinHeight" && size.y < o.m_Value)) size.y = o.m_Value;
                }
            // The rect always sits at the origin with only the measured or option-forced size,
            // whereas Unity's GetLastRect reports where the layout actually placed the control;
            // Width wins whenever given, and MinWidth or MaxWidth clamp only when the measured
            // size crosses them.
            s_LastRect = new Rect(0f, 0f, size.x, size.y);
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1f : 0f); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand ? 1f : 0f); }

        public static void Label(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); }
        public static void Label(Texture image, params GUILayoutOption[] options) { Item(new GUIContent(image), null, options); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { Item(content, null, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { Item(content, style, options); }
        public static void Box(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { Item(content, style, options); }
        public static bool Button(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return false; }
        public static bool Button(Texture image, params GUILayoutOption[] options) { Item(new GUIContent(image), null, options); return false; }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { Item(content, null, options); return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); return false; }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return text; }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); return text; }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { Item(new GUIContent(password), null, options); return password; }
        public static string TextArea(string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return text; }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); return text; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { Item(new GUIContent(text), null, options); return value; }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { Item(content, null, options); return value; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { Item(new GUIContent(text), style, options); return value; }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { s_Depth++; }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { s_Depth++; }
        public static void EndHorizontal() { s_Depth--; }
        public static void BeginVertical(params GUILayoutOption[] options) { s_Depth++; }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { s_Depth++; }
        public static void EndVertical() { s_Depth--; }
        public static void BeginArea(Rect screenRect) { s_Depth++; }
        public static void BeginArea(Rect screenRect, string text) { s_Depth++; }
        public static void BeginArea(Rect screenRect, GUIStyle style) { s_Depth++; }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { s_Depth++; }
        public static void EndArea() { s_Depth--; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { s_Depth++; return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { s_Depth++; return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { s_Depth++; return scrollPosition; }
        public static void EndScrollView() { s_Depth--; }

        internal static Rect LastRect { get { return s_LastRect; } }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() { return GUILayout.LastRect; }
        /// <summary>
        /// No layout space is reserved and the rect always starts at the origin, unlike Unity,
        /// which places it in the current layout group.
        /// </summary>
        public static Rect GetRect(float width, float height) { return new Rect(0f, 0f, width, height); }
        public static Rect GetRect(GUIContent content, GUIStyle style) { Vector2 s = style.CalcSize(content); return new Rect(0f, 0f, s.x, s.y); }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        /// <summary>
        /// Points pass through unchanged, ignoring GUI.matrix and any group offset that Unity would
        /// apply.
        /// </summary>
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
        /// <summary>
        /// Every call returns 0, so all controls share one id, unlike Unity, which hands out a
        /// distinct id per control in each event.
        /// </summary>
        public static int GetControlID(FocusType focus) { return 0; }
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public enum FocusType { Native = 0, Keyboard = 1, Passive = 2 }

    public class GUIElement : Behaviour
    {
        /// <summary>
        /// Hit tests never succeed and screen rects are always empty, regardless of the element's
        /// texture, inset or position, unlike Unity, which tests against the element's on-screen
        /// area.
        /// </summary>
        public bool HitTest(Vector3 screenPosition) { return false; }
        public bool HitTest(Vector3 screenPosition, Camera camera) { return false; }
        public Rect GetScreenRect() { return new Rect(); }
        public Rect GetScreenRect(Camera camera) { return new Rect(); }
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; }
        public Rect pixelInset { get; set; }
        public RectOffset border { get; set; }
        public GUITexture() { color = Color.gray; border = new RectOffset(); }
    }

    public sealed class GUIText : GUIElement
    {
        public string text { get; set; }
        public Material material { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Vector2 pixelOffset { get; set; }
        public float lineSpacing { get; set; }
        public float tabSize { get; set; }
        public Color color { get; set; }
        public bool richText { get; set; }
        public GUIText() { text = ""; lineSpacing = 1f; tabSize = 4f; color = Color.white; }
    }
}
