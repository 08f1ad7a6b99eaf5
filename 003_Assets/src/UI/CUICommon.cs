/*
 * Helpers for Unity's immediate-mode GUI that lay screens out on a fixed 1024x768 virtual canvas
 * and draw textures, translucent masks and shadowed labels onto it. vScale and GUIMatrix derive a
 * uniform scale and a centring translation from the screen size and cache them; ScaleX, ScaleY,
 * OffsetX, OffsetY, width, height and Scale all read those cached values. Shared textures and the
 * text material are loaded from Resources on first use. Text textures rendered through
 * ServerInterface are cached by their parameters until ClearFonts destroys them. The draw helpers
 * write into shared static scratch fields, and each returned Rect is a copy of the scratch rect as
 * last set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CUICommon {
    // 固定用
    static Vector2 m_vBase = new Vector2(1024, 768);
    /// <summary>
    /// Vector3.zero and Matrix4x4.zero mean "not computed yet" for the vScale and GUIMatrix caches.
    /// </summary>
    static Vector3 m_vScale = Vector3.zero;
    static Matrix4x4 m_GUIMatrix = Matrix4x4.zero;
    private static Texture m_whiteTexture;
    private static Texture m_blackTexture;
    private static Texture m_translucentTexture;
    private static Texture2D m_transparentTexture;
    private static Texture2D m_iPhone5SideTexture;
    private static Rect m_rTempRect = new Rect(0, 0, 0, 0);
    private static Vector2 m_vTempVector2 = new Vector2(0, 0);
    private static Color m_tempColor = Color.black;

    private static Material m_textMaterial;

    private static Dictionary<string, Font> m_mapFonts = new Dictionary<string, Font>();
    private static Dictionary<string, Texture> m_mapDynamicFontTextures = new Dictionary<string, Texture>();

    static int m_iWindowID = 0;
    
    static bool m_bSideMask = true;
    
    /// <summary>
    /// The screen size is captured once, when the class is initialized, and nothing here updates
    /// it. After a resize, IsResolutionChanged stays true, so vScale and GUIMatrix are recomputed
    /// on every access.
    /// </summary>
    static float ScreenWidth  = Screen.width;
    static float ScreenHeight = Screen.height;


    public static bool IsResolutionChanged()
    {
        return (ScreenWidth != Screen.width || ScreenHeight != Screen.height);
    }


    /// <summary>
    /// Pre-increments, so the first read returns 1 and every read returns a new value. Reading the
    /// property changes state.
    /// </summary>
    public static int iWindowID {
        get {
            return ++m_iWindowID;
        }
    }

    public static float BaseX {
        get {
            return m_vBase.x;
        }
    }
    public static float BaseY {
        get {
            return m_vBase.y;
        }
    }
    public static float OffsetX {
        get {
            return GUIMatrix.m03;
        }
    }
    public static float OffsetY {
        get {
            return GUIMatrix.m13;
        }
    }
    public static float ScaleX {
        get {
            return vScale.x;
        }
    }
    public static float ScaleY {
        get {
            return vScale.y;
        }
    }

    /// <summary>
    /// On the two unscaled resolutions the visible width grows by the absolute offset. For 960x640,
    /// OffsetX is (960-1024)/2 = -32, giving 1056. For 1136x640 it is 56, giving 1080.
    /// </summary>
    public static float width {
        get {
            return (Is960x640 || Is1136x640) ? BaseX + Math.Abs(OffsetX) : BaseX;
        }
    }

    public static float height {
        get {
            return (Is960x640 || Is1136x640) ? BaseY + Math.Abs(OffsetY) : BaseY;
        }
    }

    public static bool Is960x640
    {
        get
        {
            return (Screen.width == 960 && Screen.height == 640);
        }
    }

    public static bool Is1136x640
    {
        get
        {
            return (Screen.width == 1136 && Screen.height == 640);
        }
    }

    public static bool IsDrawSideMask
    {
        get
        {
            return m_bSideMask;
        }
        set
        {
            m_bSideMask = value;
        }
    }

    /// <summary>
    /// Outside 960x640 and 1136x640, the smaller of the two axis ratios is used on both axes, so
    /// the whole canvas fits. For 1920x1080 the ratios are 1.875 and 1.40625, so the scale is
    /// 1.40625.
    /// </summary>
    public static Vector3 vScale {
        get {
            if (m_vScale != Vector3.zero && !IsResolutionChanged()) return m_vScale;
            if (Is960x640 || Is1136x640) {
                m_vScale = Vector3.one;
            } else {
                if (Screen.width / BaseX < Screen.height / BaseY) {
                    m_vScale = new Vector3(Screen.width / BaseX, Screen.width / BaseX, 1);
                } else {
                    m_vScale = new Vector3(Screen.height / BaseY, Screen.height / BaseY, 1);
                }
            }
            return m_vScale;
        }
    }

    static bool m_bEnbableLetterBox = true;
    static float m_fLetterBoxAlpha = 1;

    static GameObject m_letterBoxObj = null;

    public static void EnableLetterBox(bool b) {
        m_bEnbableLetterBox = b;
        m_fLetterBoxAlpha = 1;
    }

    public static void SetLetterBoxAlphs(float alpha) {
        m_fLetterBoxAlpha = alpha;

    }


    /// <summary>
    /// The translation centres the scaled canvas on the screen. For 1920x1080 the canvas becomes
    /// 1440x1080, giving an offset of (240, 0). On 960x640 the canvas stays unscaled and the offset
    /// (-32, -64) crops it evenly.
    /// </summary>
    public static Matrix4x4 GUIMatrix {
        get {
            Vector3 offset = Vector3.zero;
            if (m_GUIMatrix != Matrix4x4.zero && !IsResolutionChanged()) { return m_GUIMatrix; }
            if (Is960x640 || Is1136x640) {
                offset = new Vector3((Screen.width - BaseX) / 2f, (Screen.height - BaseY) / 2f, 0);
                m_GUIMatrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
            } else {
                offset = new Vector3((Screen.width - BaseX * ScaleX) / 2f, (Screen.height - BaseY * ScaleY) / 2f, 0);
                m_GUIMatrix = Matrix4x4.TRS(offset, Quaternion.identity, vScale);
            }
            return m_GUIMatrix;
        }
    }

    /// <summary>
    /// Scales the inset in place without adding the centring offset. A null texture is ignored.
    /// </summary>
    public static void Scale(GUITexture guiTexture) {
        if (guiTexture != null) {
            Rect oldRect = guiTexture.pixelInset;
            oldRect.x *= ScaleX;
            oldRect.y *= ScaleY;
            oldRect.width *= ScaleX;
            oldRect.height *= ScaleY;
            guiTexture.pixelInset = oldRect;
        }
    }

    /// <summary>
    /// Maps a canvas rect to screen pixels. At 1920x1080, (100, 100, 200, 50) becomes (380.625,
    /// 140.625, 281.25, 70.3125).
    /// </summary>
    public static Rect Scale(Rect r) {
        r.x = r.x * ScaleX + OffsetX;
        r.y = r.y * ScaleY + OffsetY;
        r.width *= ScaleX;
        r.height *= ScaleY;
        return r;
    }

    /// <summary>
    /// WorldToScreenPoint measures y from the bottom, while GUI space measures it from the top, so
    /// y is flipped before ScreenToGUIPoint undoes the current GUI matrix. The camera must not be
    /// null.
    /// </summary>
    public static Vector2 WorldToGUIPoint(Vector3 pos, Camera camera) {
        pos = camera.WorldToScreenPoint(pos);
        m_vTempVector2.x = pos.x;
        m_vTempVector2.y = Screen.height - pos.y;
        return GUIUtility.ScreenToGUIPoint(m_vTempVector2);
    }

    /// <summary>
    /// Only on the two unscaled resolutions, pulls a rect toward the canvas centre, by up to 32
    /// horizontally and 64 vertically. For example, x=0 becomes 32, and a rect whose xMax is 1024
    /// moves left by 32. Rects exactly at 512 or 384 are left as they are.
    /// </summary>
    public static Rect NearScreen(Rect r) {
        if (Is960x640 || Is1136x640) {
            if (r.x < 512f) {
                r.x += 32 * (1f - r.x / 512f);
            } else if (r.x > 512f) {
                r.x -= 32 * (r.xMax - 512f) / 512f;
            }

            if (r.y < 384f) {
                r.y += 64 * (1f - r.y / 384f);
            } else if (r.y > 384f) {
                r.y -= 64 * (r.yMax - 384f) / 384f;
            }
        }
        return r;
    }

    /// <summary>
    /// Loaded on first access. If the load yields null, the next access tries again. The other
    /// texture getters below work the same way.
    /// </summary>
    public static Texture whiteTexture {
        get {
            if (m_whiteTexture == null) {
                m_whiteTexture = (Texture)Resources.Load("Common/white", typeof(Texture));
            }
            return m_whiteTexture;
        }
    }

    public static Texture blackTexture {
        get {
            if (m_blackTexture == null) {
                m_blackTexture = (Texture)Resources.Load("Common/black", typeof(Texture));
            }
            return m_blackTexture;
        }
    }

    public static Texture translucentTexture {
        get {
            if (m_translucentTexture == null) {
                m_translucentTexture = (Texture)Resources.Load("Common/alpha_50", typeof(Texture));
            }
            return m_translucentTexture;
        }
    }

    public static Texture2D transparentTexture {
        get {
            if (m_transparentTexture == null) {
                m_transparentTexture = Resources.Load("Common/alpha_0") as Texture2D;
            }
            return m_transparentTexture;
        }
    }

    public static Texture2D iPhone5SideTexture {
        get {
            if (m_iPhone5SideTexture == null) {
                m_iPhone5SideTexture = Resources.Load("Common/k06_0429p1") as Texture2D;
            }
            return m_iPhone5SideTexture;
        }
    }

    /// <summary>
    /// The (bool) cast uses UnityEngine.Object's conversion, which is false both for null and for a
    /// destroyed material, so either case causes a reload.
    /// </summary>
    public static Material textMaterial {
        get {
            Material result;

            if ((bool)m_textMaterial) {
                result = m_textMaterial;
            } else {
                result = Resources.Load("Common/TextMaterial") as Material;
                m_textMaterial = result;
            }

            return result;
        }
    }

    /// <summary>
    /// Both dimensions are rounded up to powers of two, so a 100x30 request renders into a 128x32
    /// texture. The result is null when rendering fails.
    /// </summary>
    public static Texture GetDynamicFontTexture(string sText, string sFont, int iFontSize, int iWidth, int iHeight, TextAlignment align) {
        iWidth = Mathf.NextPowerOfTwo(iWidth);
        iHeight = Mathf.NextPowerOfTwo(iHeight);
        // Every parameter that affects the rendered pixels is part of the key, so each distinct
        // text, font, size, box and alignment gets its own cached texture.
        string key = string.Join("_", new string[] { sText,  sFont, iFontSize.ToString(), iWidth.ToString(), iHeight.ToString(), align.ToString() });
        if (!m_mapDynamicFontTextures.ContainsKey(key)) {
            Texture2D t = new Texture2D(iWidth, iHeight, TextureFormat.RGBA32, false);
            // Failed renders are destroyed and not cached, so the same request tries rendering
            // again on the next call.
            if (ServerInterface.RenderDynamicFontTexture(t.GetNativeTextureID(), sText, sFont, iFontSize, iWidth, iHeight, align)) {
                m_mapDynamicFontTextures.Add(key, t);
            } else {
                // 渲染失败，Destroy字体Texture
                UnityEngine.Object.Destroy(t);
            }
        }
        if (m_mapDynamicFontTextures.ContainsKey(key)) {
            return m_mapDynamicFontTextures[key];
        }
        return null;
    }

    public static Texture GetDynamicFontTexture(string sText, string sFont, int iFontSize, int iWidth, int iHeight) {
        return GetDynamicFontTexture(sText, sFont, iFontSize, iWidth, iHeight, TextAlignment.Left);
    }

    /// <summary>
    /// Destroys every cached text texture, including any that callers still hold from
    /// GetDynamicFontTexture.
    /// </summary>
    public static void ClearFonts() {
        m_mapFonts.Clear();
        foreach (Texture t in m_mapDynamicFontTextures.Values) {
            UnityEngine.Object.Destroy(t);
        }
        m_mapDynamicFontTextures.Clear();
    }

    /// <summary>
    /// Draws only during Repaint and only for a live texture. On other events, the returned rect is
    /// whatever the scratch rect held from the previous helper call.
    /// </summary>
    public static Rect DrawFontTexture(Texture t, Vector2 v, Color color) {
        if (Event.current.type.Equals(EventType.Repaint) && (bool)t) {
            MProfile.Begin("CUICommon:DrawFontTexture");
            m_rTempRect.x = v.x + 2;
            m_rTempRect.y = v.y + 2;
            m_rTempRect.width = t.width;
            m_rTempRect.height = t.height;

            Color oldColor = GUI.color;
            // The shadow is black at 80% of the current GUI alpha, offset by 2 pixels down and
            // right, and drawn before the coloured pass so the text sits on top.
            m_tempColor = Color.black;
            m_tempColor.a = oldColor.a * 0.8f;
            GUI.color = m_tempColor;
            GUI.DrawTexture(m_rTempRect, t);
            GUI.color = color;
            m_rTempRect.x = v.x;
            m_rTempRect.y = v.y;
            GUI.DrawTexture(m_rTempRect, t);
            GUI.color = oldColor;
            MProfile.End("CUICommon:DrawFontTexture");
        }
        return m_rTempRect;
    }

    public static Rect DrawFontTexture(Texture t, Vector2 v) {
        return DrawFontTexture(t, v, Color.white);
    }

    public static Rect DrawFontTexture(Texture t, float x, float y, Color color) {
        m_vTempVector2.x = x;
        m_vTempVector2.y = y;
        return DrawFontTexture(t, m_vTempVector2, color);
    }

    public static Rect DrawFontTexture(Texture t, float x, float y) {
        return DrawFontTexture(t, x, y, Color.white);
    }

    public static Rect DrawTexture(Texture t, Vector2 v) {
        if ((bool)t) {
            m_rTempRect.x = v.x;
            m_rTempRect.y = v.y;
            m_rTempRect.width = t.width;
            m_rTempRect.height = t.height;
            GUI.DrawTexture(m_rTempRect, t);
        }
        return m_rTempRect;
    }

    public static Rect DrawTexture(Texture t, Vector2 v, float scale) {
        return DrawTexture(t, v, scale, true);
    }

    /// <summary>
    /// With bCenter, the scaled image stays centred on the unscaled texture's footprint. A 64x64
    /// texture at scale 0.5 draws 32x32 at v + (16, 16).
    /// </summary>
    public static Rect DrawTexture(Texture t, Vector2 v, float scale, bool bCenter) {
        if ((bool)t) {
            m_rTempRect.width = t.width * scale;
            m_rTempRect.height = t.height * scale;
            m_rTempRect.x = v.x;
            m_rTempRect.y = v.y;
            if (bCenter) {
                m_rTempRect.x += (t.width - m_rTempRect.width) / 2;
                m_rTempRect.y += (t.height - m_rTempRect.height) / 2;
            }
            GUI.DrawTexture(m_rTempRect, t);
        }
        return m_rTempRect;
    }


    /// <summary>
    /// Same as the overload above, but the footprint comes from vSize rather than from the
    /// texture's own size.
    /// </summary>
    public static Rect DrawTexture(Texture t, Vector2 vPos ,Vector2 vSize ,float scale, bool bCenter) {
        if ((bool)t) {
            m_rTempRect.width = vSize.x * scale;
            m_rTempRect.height = vSize.y * scale;
            m_rTempRect.x = vPos.x;
            m_rTempRect.y = vPos.y;
            if (bCenter) {
                m_rTempRect.x += (vSize.x - m_rTempRect.width) / 2;
                m_rTempRect.y += (vSize.y - m_rTempRect.height) / 2;
            }
            GUI.DrawTexture(m_rTempRect, t);
        }
        return m_rTempRect;
    }


    public static Rect DrawTexture(Texture t, float x, float y) {
        m_vTempVector2.x = x;
        m_vTempVector2.y = y;
        return DrawTexture(t, m_vTempVector2);
    }

    public static Rect DrawTexture(Texture t, float x, float y, float w, float h) {
        if ((bool)t) {
            m_rTempRect.x = x;
            m_rTempRect.y = y;
            m_rTempRect.width = w;
            m_rTempRect.height = h;
            GUI.DrawTexture(m_rTempRect, t);
        }
        return m_rTempRect;
    }

    public static Rect DrawTexture(Texture t) {
        return DrawTexture(t, Vector2.zero);
    }

    /// <summary>
    /// Tinting the black texture white with alpha clamped to 0..1 gives a translucent black
    /// overlay. GUI.color is restored afterwards.
    /// </summary>
    public static Rect DrawMask(Rect r, float fAlpha) {
        Color oldColor = GUI.color;
        m_tempColor = Color.white;
        m_tempColor.a = Mathf.Clamp01(fAlpha);
        GUI.color = m_tempColor;
        GUI.DrawTexture(r, blackTexture);
        GUI.color = oldColor;
        return r;
    }

    /// <summary>
    /// Covers the whole 1024x768 canvas in the current GUI matrix space.
    /// </summary>
    public static Rect DrawMask(float fAlpha) {
        m_rTempRect.x = m_rTempRect.y = 0;
        m_rTempRect.width = BaseX;
        m_rTempRect.height = BaseY;
        return DrawMask(m_rTempRect, fAlpha);
    }

    /// <summary>
    /// Runs only on Repaint. Horizontal alignment is passed to the renderer, while vertical
    /// alignment is applied here because the power-of-two texture can be taller than the rect.
    /// </summary>
    public static void DrawLabelWithDynamicFont(Rect rect, string sText, string sFont, int iFontSize, TextAnchor textAnchor, Color color) {
        if (!Event.current.type.Equals(EventType.Repaint)) { return; }
        int iWidth = Mathf.NextPowerOfTwo((int)rect.width);
        int iHeight = Mathf.NextPowerOfTwo((int)rect.height);
        Texture t = GetDynamicFontTexture(sText, sFont, iFontSize, iWidth, iHeight, _TextAnchorToAlignment(textAnchor));
        if (t != null) {
            // For a 30-high rect the texture is 32 high. Middle anchors move y by -1 and Lower
            // anchors by -2, while Upper anchors are left unchanged.
            switch (textAnchor) {
                case TextAnchor.MiddleCenter:
                case TextAnchor.MiddleLeft:
                case TextAnchor.MiddleRight:
                    rect.y += (rect.height - iHeight) / 2;
                    break;
                case TextAnchor.LowerCenter:
                case TextAnchor.LowerLeft:
                case TextAnchor.LowerRight:
                    rect.y += (rect.height - iHeight);
                    break;
            }
            DrawFontTexture(t, rect.x, rect.y, color);
        }
    }

    public static void DrawLabelWithDynamicFont(Rect rect, string sText, int iFontSize) {
        DrawLabelWithDynamicFont(rect, sText, "Arial", iFontSize, TextAnchor.UpperLeft, Color.white);
    }

    public static void DrawLabelWithDynamicFont(Rect rect, string sText, GUIStyle style) {
        // A null style falls back to GUIStyle.none. The font is always "Arial" in this overload.
        style = style != null ? style : GUIStyle.none;
        DrawLabelWithDynamicFont(rect, sText, "Arial", style.fontSize, style.alignment, style.normal.textColor);
    }

    public static void DrawLabelWithDynamicFont(Rect rect, string sText, string sCustomStyle) {
        DrawLabelWithDynamicFont(rect, sText, GUI.skin.GetStyle(sCustomStyle));
    }

    /// <summary>
    /// Resizes the caller's rect to the text's measured size before drawing. With a null style the
    /// rect keeps its size.
    /// </summary>
    public static void DrawFlexibleLabel(ref Rect rect, string text, GUIStyle style) {
        if (style != null) {
            Vector2 size = style.CalcSize(new GUIContent(text));
            rect.width = size.x;
            rect.height = size.y;
        }
        DrawLabel(rect, text, style);
    }

    public static void DrawFlexibleLabel(ref Rect rect, string text, string sCustomStyle) {
        DrawFlexibleLabel(ref rect, text, GUI.skin.GetStyle(sCustomStyle));
    }

    /// <summary>
    /// Copies only the position into the scratch rect. With a null style, the width and height left
    /// there by an earlier helper are used.
    /// </summary>
    public static void DrawFlexibleLabel(Rect rect, string text, GUIStyle style) {
        m_rTempRect.x = rect.x;
        m_rTempRect.y = rect.y;
        DrawFlexibleLabel(ref m_rTempRect, text, style);
    }

    public static void DrawFlexibleLabel(Rect rect, string text, string sCustomStyle) {
        DrawFlexibleLabel(rect, text, GUI.skin.GetStyle(sCustomStyle));
    }

    /// <summary>
    /// The shadow is drawn first, 2 pixels down and right, in black at 80% of the current alpha.
    /// The text is then drawn in the caller's colour at the given rect.
    /// </summary>
    public static void DrawLabel(Rect rect, string text, GUIStyle style) {
        Color oldColor = GUI.color;

        m_tempColor = Color.black;
        m_tempColor.a = oldColor.a * 0.8f;
        GUI.color = m_tempColor;
        m_rTempRect.x = rect.x + 2;
        m_rTempRect.y = rect.y + 2;
        m_rTempRect.width = rect.width;
        m_rTempRect.height = rect.height;
        if (style != null) {
            GUI.Label(m_rTempRect, text, style);
        } else {
            GUI.Label(m_rTempRect, text);
        }

        GUI.color = oldColor;
        if (style != null) {
            GUI.Label(rect, text, style);
        } else {
            GUI.Label(rect, text);
        }
    }

    public static void DrawLabel(Rect rect, string text, string sCustomStyle) {
        DrawLabel(rect, text, GUI.skin.GetStyle(sCustomStyle));
    }

    public static void DrawLabel(Rect rect, string text) {
        DrawLabel(rect, text, GUI.skin.label);
    }

    /// <summary>
    /// Trailing slashes are ignored, so "a/b/c/" returns "c".
    /// </summary>
    private static string _GetFolderName(string sPath) {
        string[] sPaths = sPath.TrimEnd('/').Split('/');
        return sPaths[sPaths.Length - 1];
    }

    /// <summary>
    /// "a/b/c/" returns "a/b/", and a path with a single segment returns an empty string.
    /// </summary>
    private static string _GetParentDir(string sPath) {
        string[] sPaths = sPath.TrimEnd('/').Split('/');
        string sDir = string.Empty;
        for (int i = 0; i < sPaths.Length - 1; i++) {
            sDir += sPaths[i] + '/';
        }
        return sDir;
    }

    /// <summary>
    /// Collapses any run of trailing slashes into exactly one, so "a//" becomes "a/".
    /// </summary>
    private static string _NormalPath(string sPath) {
        return sPath.TrimEnd('/') + '/';
    }

    /// <summary>
    /// Maps the column of the anchor. Every centre anchor falls through to Center.
    /// </summary>
    private static TextAlignment _TextAnchorToAlignment(TextAnchor textAnchor) {
        switch (textAnchor) {
            case TextAnchor.UpperLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.LowerLeft:
                return TextAlignment.Left;
            case TextAnchor.UpperRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.LowerRight:
                return TextAlignment.Right;
        }
        return TextAlignment.Center;
    }
}
